using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JsonFx.Json;
using Holoville.HOTween;

/// <summary>
/// Base of a match-3 game scene: holds the board, its tiles, cubes, cages and walls, the level's data and stats,
/// and the board operations (creation, falling cubes, combinations, valid moves) that a game builds on.
/// </summary>
public abstract class GameScene : MonoBehaviour
{
    #region Constants
    public static readonly char[] DataSeparator = new char[] { ',' };

    /// <summary>
    /// The layers of a tile's objects.
    /// </summary>
    public enum TileLayer
    {
        CAGE = 0,
        CUBE = 1
    }

    public delegate void CombinationCallback(GameTile<Transform> startTile, int matchCount, int xDir, int yDir);
    #endregion

    #region Serialized Fields
    public bool StandAlone;

    public Camera MainCamera;

    public Transform[] cubePrefabs;

    public Transform[] tilePrefabs;

    public Transform[] obstaclePrefabs;

    public Transform wallPrefab;
    #endregion

    #region Board Data
    public BasicLevelData levelData;

    public int BoardWidth { get; set; }
    public int BoardHeight { get; set; }

    public string LevelName { get; set; }

    protected GameBoard<Transform> gameBoard;
    protected WallGrid<Transform> wallGrid;
    protected CombinationManager<Transform> combinationManager;
    protected BoardAnalyzer<Transform> boardAnalyzer;
    protected GameStats gameStats;
    protected ObjectPool objectPool;
    protected DelayManager<SpawnDelayData> spawnDelayManager;

    protected int[,] tilesIndexData;
    protected int[,] cubesIndexData;
    protected int[,] cagesIndexData;
    protected int[] cubeTypes;
    protected float[] cubeDropChances;

    protected GameTile<Transform> pickedGameTile;
    protected GameTile<Transform>[] lastSwappedCubes;
    protected List<GameTile<Transform>> hintTiles;

    protected bool initialized = false;
    protected int combinationsCount = 0;

    protected GUIStyle cubeTextStyle;
    protected GUIStyle statsTextStyle;
    #endregion

    #region Static Functions
    public static Tile GetTileFromObject(Transform tileObject)
    {
        if (tileObject == null)
        {
            return null;
        }

        return tileObject.GetComponent<Tile>();
    }

    public static Cube GetCubeFromObject(Transform cubeObject)
    {
        if (cubeObject == null)
        {
            return null;
        }

        return cubeObject.GetComponent<Cube>();
    }

    public static Wall GetWallFromObject(Transform wallObject)
    {
        if (wallObject == null)
        {
            return null;
        }

        return wallObject.GetComponent<Wall>();
    }

    /// <summary>
    /// Gets the cube on the given layer of the game tile, or null when the tile holds none.
    /// </summary>
    public static Cube GetCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer = (int)TileLayer.CUBE)
    {
        if (gameTile == null)
        {
            return null;
        }

        Tile tile = GetTileFromObject(gameTile.UserData);
        if (tile == null || !tile.IsNormal)
        {
            return null;
        }

        return GetCubeFromObject(tile.GetObject(tileLayer));
    }
    #endregion

    #region MonoBehaviour
    protected abstract void Awake();

    protected abstract void Start();

    protected abstract void Update();

    protected virtual void OnDestroy()
    {
        this.spawnDelayManager = null;
        this.gameBoard = null;
        this.wallGrid = null;
        this.boardAnalyzer = null;
    }
    #endregion

    #region Level
    public abstract void LoadLevel();

    public abstract void writeLevelData(JsonWriter writer, GameScene gameScene);

    /// <summary>
    /// Copies the name of the level and the size of its board into the level data.
    /// </summary>
    protected virtual void updateLevelDataFromBoardData(LevelData lvlData, object boardData)
    {
        lvlData.name = this.LevelName;

        if (lvlData.scoreTarget == null || lvlData.scoreTarget.Count == 0)
        {
            lvlData.scoreTarget = new List<int>() { 0 };
        }
    }

    /// <summary>
    /// Sets up the input and the camera for the level selected on the map.
    /// </summary>
    protected void setupSelectedLevelData()
    {
        DCInputManager.GetInstance().Init(this.MainCamera);
        this.setupCamera();
    }

    /// <summary>
    /// Reloads the scene to play the level again.
    /// </summary>
    public void Restart()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }
    #endregion

    #region Board Creation
    protected abstract void parseBoardData();

    protected abstract void initializeObjectPool();

    protected abstract Transform createTileCallback(uint x, uint y);

    /// <summary>
    /// Builds the board from the level data: tiles, walls, and the drop analysis of the cubes.
    /// </summary>
    protected void createGameBoard()
    {
        this.parseBoardData();

        this.gameBoard.Create(this.BoardWidth, this.BoardHeight, this.createTileCallback);

        this.wallGrid.Create(this.BoardWidth, this.BoardHeight);
        this.gameBoard.Walls = this.wallGrid;
        if (this.levelData.boardWallsData != null)
        {
            for (int y = 0; y < this.BoardHeight && y < this.levelData.boardWallsData.Length; y++)
            {
                string[] walls = this.levelData.boardWallsData[y].Split(DataSeparator, StringSplitOptions.None);
                for (int x = 0; x < this.BoardWidth && x < walls.Length; x++)
                {
                    int flags;
                    if (!int.TryParse(walls[x], out flags) || flags <= 0 || this.wallPrefab == null)
                    {
                        continue;
                    }

                    foreach (Wall.Dir dir in new Wall.Dir[] { Wall.Dir.Left, Wall.Dir.Right, Wall.Dir.Top, Wall.Dir.Bottom })
                    {
                        if ((flags & (int)dir) == 0)
                        {
                            continue;
                        }

                        Transform wallObject = this.objectPool.Spawn(this.wallPrefab, new Vector3(x, -y, 3), Quaternion.identity);
                        wallObject.parent = this.transform;
                        wallObject.localPosition = new Vector3(x, -y, 3);
                        this.wallGrid.AddWall(x, y, dir, wallObject);
                    }
                }
            }
        }

        this.boardAnalyzer.Init(this.gameBoard, this.cubeTypes, this.cubeDropChances);
    }

    /// <summary>
    /// Centers the camera on the board.
    /// </summary>
    protected virtual void setupCamera()
    {
        if (this.MainCamera == null)
        {
            return;
        }

        this.MainCamera.transform.position = new Vector3((this.BoardWidth - 1) / 2.0f, -(this.BoardHeight - 1) / 2.0f, this.MainCamera.transform.position.z);
    }

    protected void despawnWall(Transform wallObject)
    {
        this.objectPool.Despawn(wallObject);
    }

    protected abstract void despawnCube(Transform cubeObject, Tile tile, int layer);

    /// <summary>
    /// Spawns the cube of a delayed spawn once its delay is over.
    /// </summary>
    protected void onExecuteDelayedSpawnEvent(SpawnDelayData data)
    {
        Transform cubeObject = this.objectPool.Spawn(data.Prefab, data.SpawnPosition, Quaternion.identity);
        cubeObject.parent = this.transform;
        cubeObject.localPosition = new Vector3(data.GameTile.X, -(int)data.GameTile.Y, data.SpawnPosition.z);

        Cube cube = GetCubeFromObject(cubeObject);
        if (cube != null)
        {
            cube.Reset();
        }

        Tile tile = GetTileFromObject(data.GameTile.UserData);
        tile.SetObject(cubeObject, (int)TileLayer.CUBE);
    }
    #endregion

    #region Board Callbacks
    /// <summary>
    /// A tile can hold a cube when it is neither blank nor blocked.
    /// </summary>
    protected bool canHoldCubeInTileCallback(GameTile<Transform> gameTile)
    {
        if (gameTile == null)
        {
            return false;
        }

        Tile tile = GetTileFromObject(gameTile.UserData);

        return tile != null && tile.IsNormal;
    }

    protected abstract bool isCombinableCallback(GameTile<Transform> tile);

    protected abstract void swapCubes(GameTile<Transform> gameTileA, GameTile<Transform> gameTileB);

    private int getCubeType(GameTile<Transform> gameTile)
    {
        Cube cube = GetCubeFromGameTile(gameTile, (int)TileLayer.CUBE);

        return cube != null ? cube.Type : -1;
    }

    private bool holdsCombinableCube(GameTile<Transform> gameTile)
    {
        return this.canHoldCubeInTileCallback(gameTile) && GetCubeFromGameTile(gameTile) != null && this.isCombinableCallback(gameTile);
    }

    private bool canCubeFall(GameTile<Transform> gameTile)
    {
        return GetCubeFromGameTile(gameTile, (int)TileLayer.CAGE) == null;
    }
    #endregion

    #region Board Operations
    /// <summary>
    /// Moves every cube that has an empty tile below it down its column, as far as it can fall.
    /// Returns whether any cube moved.
    /// </summary>
    protected bool updateCubesFall(GameBoard<Transform>.MoveTileDelegate moveTile)
    {
        bool moved = false;

        for (int x = 0; x < this.BoardWidth; x++)
        {
            for (int y = this.BoardHeight - 1; y > 0; y--)
            {
                GameTile<Transform> hole = this.gameBoard[x, y];
                if (!this.canHoldCubeInTileCallback(hole) || GetCubeFromGameTile(hole) != null)
                {
                    continue;
                }

                for (int above = y - 1; above >= 0; above--)
                {
                    GameTile<Transform> from = this.gameBoard[x, above];
                    if (!this.canHoldCubeInTileCallback(from))
                    {
                        break;
                    }

                    if (GetCubeFromGameTile(from) == null)
                    {
                        continue;
                    }

                    if (this.canCubeFall(from))
                    {
                        moveTile(from, hole);
                        moved = true;
                    }
                    break;
                }
            }
        }

        return moved;
    }

    /// <summary>
    /// Finds every cluster of three or more neighbouring combinable cubes of one type and reports each one
    /// by its last tile in row order and its size (a cluster has no direction: xDir and yDir are 0).
    /// The starting board places its cubes in row order and replaces the reported tile's cube, so the cube
    /// replaced is the one just placed, not an earlier one that may carry the level's bomb.
    /// </summary>
    protected void checkForCombinations(CombinationCallback callback)
    {
        bool[,] seen = new bool[this.BoardWidth, this.BoardHeight];

        foreach (GameTile<Transform> start in this.gameBoard.AllTilesByRow())
        {
            if (seen[start.X, start.Y] || !this.holdsCombinableCube(start))
            {
                continue;
            }

            List<GameTile<Transform>> cluster = this.gameBoard.Cluster(start, this.getCubeType(start), null, this.getCubeType, this.holdsCombinableCube);
            cluster.ForEach(tile => seen[tile.X, tile.Y] = true);

            if (cluster.Count >= GameBoard<Transform>.MIN_MATCH)
            {
                callback(cluster.OrderBy(tile => tile.Y).ThenBy(tile => tile.X).Last(), cluster.Count, 0, 0);
            }
        }
    }

    /// <summary>
    /// Checks whether swapping any two neighbouring combinable cubes makes a cluster of three, as the game's combinations are.
    /// </summary>
    protected bool hasValidMoves()
    {
        List<GameBoard<Transform>.PossibleMove> moves = this.gameBoard.GetPossibleMoves(this.getCubeType, this.holdsCombinableCube, t => this.holdsCombinableCube(t) && this.canCubeFall(t));
        this.hintTiles.Clear();
        if (moves.Count > 0)
        {
            this.hintTiles.Add(moves[0].From);
            this.hintTiles.Add(moves[0].To);
        }
        return moves.Count > 0;
    }

    /// <summary>
    /// Whether any cube on the board is still moving.
    /// </summary>
    protected bool isCubesMoving()
    {
        foreach (GameTile<Transform> gameTile in this.gameBoard.AllTilesByRow())
        {
            Cube cube = GetCubeFromGameTile(gameTile);
            if (cube != null && HOTween.IsTweening(cube.transform))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Whether any cube on the board is still combining.
    /// </summary>
    protected bool isCubesCombining()
    {
        foreach (GameTile<Transform> gameTile in this.gameBoard.AllTilesByRow())
        {
            Cube cube = GetCubeFromGameTile(gameTile);
            if (cube != null && cube.IsCombining)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks the prefab index of a cube by the drop chances of the level's cubes.
    /// </summary>
    protected int getRandomCubeType()
    {
        float total = 0;
        for (int i = 0; i < this.cubeDropChances.Length; i++)
        {
            total += this.cubeDropChances[i];
        }

        float randomValue = UnityEngine.Random.Range(0.0f, total);
        for (int i = 0; i < this.cubeDropChances.Length; i++)
        {
            if (this.cubeDropChances[i] <= 0)
            {
                continue;
            }

            if (randomValue < this.cubeDropChances[i])
            {
                return i;
            }
            randomValue -= this.cubeDropChances[i];
        }

        for (int i = this.cubeDropChances.Length - 1; i >= 0; i--)
        {
            if (this.cubeDropChances[i] > 0)
            {
                return i;
            }
        }

        return 0;
    }
    #endregion

    #region Stats
    /// <summary>
    /// Stat indices: cubes from 1 in the order of the cube prefabs, then the obstacles, then the tiles.
    /// </summary>
    protected int getStatIndex(int cubeType)
    {
        for (int i = 0; i < this.cubePrefabs.Length; i++)
        {
            Cube cube = GetCubeFromObject(this.cubePrefabs[i]);
            if (cube != null && cube.Type == cubeType)
            {
                return i + 1;
            }
        }

        return -1;
    }

    protected int getStatIndex(Cube cube)
    {
        return this.getStatIndex(cube.Type);
    }

    protected int getStatIndex(Blocker blocker)
    {
        for (int i = 0; i < this.obstaclePrefabs.Length; i++)
        {
            if (this.obstaclePrefabs[i].name == blocker.name || this.obstaclePrefabs[i].name + "(Clone)" == blocker.name)
            {
                return this.cubePrefabs.Length + 1 + i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Whether every cube objective of the level has been collected.
    /// </summary>
    protected bool collectCubesObjectivesCleared()
    {
        int[] objectives = this.levelData.collectCubesObjectives;

        for (int i = 0; i < objectives.Length && i < this.cubePrefabs.Length; i++)
        {
            if (objectives[i] <= 0)
            {
                continue;
            }

            if (this.gameStats.GetStat(i + 1) < objectives[i])
            {
                return false;
            }
        }

        return true;
    }
    #endregion
}
