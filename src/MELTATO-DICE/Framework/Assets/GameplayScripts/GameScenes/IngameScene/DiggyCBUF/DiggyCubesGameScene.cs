/*
 * Runs the board scene of a match-three cube game as a singleton MonoBehaviour. Awake builds the
 * board, wall grid, state flow, combination manager, stats and object pool, and fills the gachapon
 * slots from the player's equipped pubs. Start hands the scene to its helpers and starts the flow
 * in LoadBoard, and Update advances the flow each frame. LoadLevel copies the raw level record
 * into a DCLevelData and calls LoadNextBoard, which turns one board's layers into comma-joined
 * rows, fits the cameras and creates pools; parseBoardData turns those rows into the prefab
 * indices that createTileCallback and the spawn methods use. During play the scene tracks the
 * picked and swapped tiles, eels, blockers, mana and gachapon charges, and answers objective and
 * win checks from the level data and the stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JsonFx.Json;
using Holoville.HOTween;
using ObjectiveId = Object_LevelGoalData.ObjectiveId;

/// <summary>
/// Game scene script. Manages the operation of diggy cubes’ main game loop.
/// </summary>
public class DiggyCubesGameScene : GameScene
{
    #region Constants
    /// <summary>
    /// New Cube spawn speed.
    /// </summary>
    public const float NEW_CUBE_SPAWN_SPEED = 0.3f;
    public const string FILE_EXT = ".json";
    #endregion

    #region SAVE_DATA_XL

    /// <summary>
    /// Current mana. Writes go through Mana, which clamps the value between 0 and the profile's
    /// maximum mana.
    /// </summary>
    [SerializeField]
    private int mana;

    /// <summary>
    /// Running total of mana granted through ManaCollectionCounter. It adds the full increment even
    /// when the Mana clamp keeps part of it from landing, so it can exceed the mana actually held.
    /// </summary>
    private int totalManaAccumulated;

    /// <summary>
    /// Partial progress toward the next mana point. After any non-negative assignment the
    /// ManaCollectionCounter setter leaves it between 0 and 9.
    /// </summary>
    [SerializeField]
    private int manaCollectionCounter;

    /// <summary>
    /// Static, so this one setting governs every logging branch here that checks it, across scene
    /// instances.
    /// </summary>
    public static bool DISABLE_LOGS = false;

    /// <summary>
    /// These three counters are reset to zero at the start of LoadLevel.
    /// </summary>
    public int gachaponUseCounter = 0;
    public int totalCubesOnCollect = 0;
    public int collectionCount = 0;

    public int Mana
    {
        get
        {
            return this.mana;
        }
        set
        {
            // The clamp lets callers add or subtract freely. With a maximum of 100, 95 + 10 stores
            // 100 and 3 - 5 stores 0.
            this.mana = Mathf.Clamp(value, 0, PlayerProfile.GetInstance().GetMaxMana());
        }
    }

    public int TotalManaAccumulated
    {
        get
        {
            return this.totalManaAccumulated;
        }
    }

    public int ManaCollectionCounter
    {
        get
        {
            return this.manaCollectionCounter;
        }
        set
        {
            this.manaCollectionCounter = value;

            // Turns every ten collection points into one mana. Example: the counter is 7 and a
            // caller adds 16, so 23 is stored; 23 / 10 gives 2, so mana and the total each rise by
            // 2, the counter drops by 20 to 3, and the "GetMana" sound plays. A stored value from
            // 0 to 9 adds nothing. The HUD fill and the gachapon charge views refresh on every
            // assignment, whether or not mana changed.
            int increment = this.manaCollectionCounter / 10;

            if (increment >= 1)
            {
                this.Mana += increment;
                this.totalManaAccumulated += increment;
                this.manaCollectionCounter -= 10 * increment;
                DCSoundManager.GetInstance().PlaySfx("GetMana");
            }
            this.uGuiHUD.UpdateManaFillImage();
            this.UGuiHUD.UpdateAllGachaponViewChargeFills();
        }
    }

    /// <summary>
    /// Fraction of the way to the next mana point, using the same divisor of 10 as the setter: a
    /// counter of 3 gives 0.3.
    /// </summary>
    public float ManaCollectionPercentFull()
    {
        float temp = this.manaCollectionCounter;

        float temp2 = 10.0f;

        return temp / temp2;
    }
    #endregion

    /// <summary>
    /// Singleton slot. Awake stores this scene here and OnDestroy clears it, so Instance is null
    /// before Awake and after destruction.
    /// </summary>
    private static DiggyCubesGameScene _instance = null;
    public static DiggyCubesGameScene Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private DCAdvancedBoardAnimation advancedBoardAnimation;

    public DCAdvancedBoardAnimation AdvancedBoardAnimation
    {
        get { return this.advancedBoardAnimation; }
    }

    [SerializeField]
    private uInGameHUD uGuiHUD;

    [SerializeField]
    private IngameBriefingScreen briefingUI;

    [SerializeField]
    private uRouletteScreen uRoulette;

    [SerializeField]
    private InGameNotEnoughGold notEnoughGoldUI;

    [SerializeField]
    private NoMoreMovesUI noMoreMovesUI;

    [SerializeField]
    private NoValidMovesPopup noValidMovesPopup;

    [SerializeField]
    private DCBoardSwitchAnimation boardSwitchAnim;

    [SerializeField]
    private DCHints gameHint;

    [SerializeField]
    private DCCollectibleHelper collectibleHelper;

    [SerializeField]
    private ParallaxCamera parallaxCam;

    [SerializeField]
    private float boardYOffset = 0;

    /// <summary>
    /// When the serialized reference is empty, looks up the loaded "RouletteScreen" instance and
    /// keeps it for later calls.
    /// </summary>
    public uRouletteScreen URouletteScreen
    {
        get
        {
            if (this.uRoulette == null)
            {
                this.uRoulette = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("RouletteScreen") as uRouletteScreen;
            }
            return this.uRoulette;
        }
    }

    /// <summary>
    /// Numeric Id of the flow's current state. It can be compared with DiggyCubesFlow.GameState
    /// values cast to int.
    /// </summary>
    public int GetCurrentDiggyCubesFlowState()
    {
        return this.diggyFlow.CurrentState.Id;
    }

    public List<GameTile<Transform>> HintTiles
    {
        get
        {
            return this.hintTiles;
        }
    }

    public DCCombinationManager DCCombinationManagerProperty
    {
        get
        {
            return this.combinationManager as DCCombinationManager;
        }
    }

    private LevelObjectiveType levelObjType = LevelObjectiveType.BeatScore;
    public LevelObjectiveType GetLevelObjectiveType
    {
        get
        {
            return this.levelObjType;
        }
    }

    public IngameBriefingScreen GetBriefingUI
    {
        get
        {
            return this.briefingUI;
        }
    }

    public InGameNotEnoughGold GetNotEnoughGoldUI
    {
        get
        {
            return this.notEnoughGoldUI;
        }
    }

    public NoMoreMovesUI GetNoMoreMovesUI
    {
        get
        {
            return this.noMoreMovesUI;
        }
    }

    public NoValidMovesPopup GetNovalidMoves
    {
        get
        {
            return this.noValidMovesPopup;
        }
    }

    public DCBoardSwitchAnimation BoardSwitchAnimation
    {
        get
        {
            return this.boardSwitchAnim;
        }
    }

    public DiggyCubesFlow DiggyGameFlow
    {
        get
        {
            return this.diggyFlow;
        }
    }

    public float BoardYOffset
    {
        get
        {
            return this.boardYOffset;
        }
    }

    public ObjectPool ObjectPoolProperty
    {
        get
        {
            return this.objectPool;
        }
    }

    /// <summary>
    /// The as cast yields null instead of throwing when levelData holds another LevelData type.
    /// </summary>
    public DCLevelData DCLevelDataProperty
    {
        get
        {
            try
            {
                return this.levelData as DCLevelData;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    [SerializeField]
    private GameObject bubbleDewPrefab;

    [SerializeField]
    private DCBorderSetup borderSetup;

    [SerializeField]
    CommendationManager commendationMngr;

    [SerializeField]
    Camera tutorialCamera;

    [SerializeField]
    UnityEngine.GameObject pauseButton;

    [SerializeField]
    TutorialSystem tutorialSystem;

    public TutorialSystem Tutorial_System
    {
        get { return this.tutorialSystem; }
    }

    /// <summary>
    /// Same lazy lookup as URouletteScreen, here for the "InGameHUD" screen.
    /// </summary>
    public uInGameHUD UGuiHUD
    {
        get
        {
            if (this.uGuiHUD == null)
            {
                this.uGuiHUD = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("InGameHUD") as uInGameHUD;
            }
            return this.uGuiHUD;
        }
    }

    public DCGameBoard<UnityEngine.Transform> DCGameBoardProperty
    {
        get
        {
            return this.gameBoard as DCGameBoard<UnityEngine.Transform>;
        }
    }

    public DiggyCubesGameStats DCGameStats
    {
        get
        {
            return this.gameStats as DiggyCubesGameStats;
        }
    }

    public DCBorderSetup BorderSetup
    {
        get
        {
            return this.borderSetup;
        }
    }

    public CommendationManager CommendationMngr
    {
        get
        {
            return this.commendationMngr;
        }
    }

    public DCCollectibleHelper CollectibleHelper
    {
        get
        {
            return this.collectibleHelper;
        }
    }

    /// <summary>
    /// Game state machine. It is built in Awake, given its states in Start, advanced each frame by
    /// Update and disposed in OnDestroy.
    /// </summary>
    protected DiggyCubesFlow diggyFlow;

    /// <summary>
    /// Tiles marked for the bomb helper. AddListToBombHelperCluster replaces its contents and
    /// ResetBombHelperTargets empties it.
    /// </summary>
    private ClusterMatch<Transform> bombHelperTargets = new ClusterMatch<Transform>();

    public int movesUsedBeforeMovesComp = 0;

    public int comboCounter;

    public uGachaponView usedGachaponView;

    /// <summary>
    /// Holds the wrapper most recently built by writeLevelData.
    /// </summary>
    private SaveData saveData;

    /// <summary>
    /// Status stored by CheatConvertNextCubeToBomb and exposed through CheatCubeStatus.
    /// </summary>
    private CubeStatus cheatCubeStatus;

    /// <summary>
    /// Set to true by CheatForceShuffle.
    /// </summary>
    public bool takeMeToShufflePleaseJM;

    /// <summary>
    /// Cheat overrides read by IsEndOfGame and IsLevelWon. The win flag is checked first, so it
    /// beats the lose flag when both are set. Being static, they outlive a single scene instance.
    /// </summary>
    public static bool winFromCheats;
    public static bool goToMovesCompensation;
    public static bool loseFromCheats;

    private BCObstacleCache multiplyingBlockerCache = new BCObstacleCache();

    public BCObstacleCache MultiplyingBlockers
    {
        get
        {
            return this.multiplyingBlockerCache;
        }
    }

    /// <summary>
    /// False when the cache reference is missing; otherwise returns whatever the cache reports.
    /// </summary>
    public bool HasMultiplyingBlocker()
    {
        if (this.multiplyingBlockerCache == null)
            return false;

        return this.multiplyingBlockerCache.HasObstacle;
    }

    private bool hasAPet = false;
    public bool HasAPet
    {
        get
        {
            return this.hasAPet;
        }
    }

    /// <summary>
    /// Returns -1 for coordinates off the board. Inside the board the array can also hold -1 (no
    /// matching cube prefab) or -2 (cell marked "e"), as filled by parseBoardData, so -1 alone does
    /// not mark an off-board query. Storage is [row, column].
    /// </summary>
    public int GetCubeIndexData(int x, int y)
    {
        if (x < 0 || x >= this.BoardWidth || y < 0 || y >= this.BoardHeight)
        {
            return -1;
        }

        return this.cubesIndexData[y, x];
    }

    /// <summary>
    /// Same bounds rule as GetCubeIndexData. Inside the board, -1 means no cage prefab matched the
    /// cell.
    /// </summary>
    public int GetCageIndexData(int x, int y)
    {
        if (x < 0 || x >= this.BoardWidth || y < 0 || y >= this.BoardHeight)
        {
            return -1;
        }

        return this.cagesIndexData[y, x];
    }

    /// <summary>
    /// Weighted random pick. Weights are looked up by cube type, but the value returned is the
    /// prefab index i. Example: cubeTypes {0, 1, 2} with chances {2, 1, 1} give a total of 4; a
    /// roll of 2.5 misses [0, 2), lands in [2, 3) and returns 1.
    /// </summary>
    public int GetRandomCubeType(bool includeSpecialTypes = true)
    {
        float[] chances = this.boardAnalyzer.GetAdjustedDropChance();
        float totalWeight = chances.Sum();

        float randomValue = UnityEngine.Random.Range(0.0f, totalWeight);

        float lowerBound = 0.0f;
        float upperBound = 0.0f;
        for (int i = 0; i < cubeTypes.Length; i++)
        {
            int cubeType = cubeTypes[i];

            // Skipping items leaves totalWeight unchanged, so a roll can fall past every remaining
            // bound. The loops below handle that case.
            if (!includeSpecialTypes && cubeType == (int)CubeType.Item)
                continue;

            lowerBound = upperBound;
            upperBound += chances[cubeType];
            if (randomValue >= lowerBound && randomValue < upperBound)
            {
                return i;
            }
        }

        // Fallback: the first prefab index with a positive level drop chance, still honouring the
        // item exclusion. If none qualifies, a uniformly random index is returned, which may be an
        // item.
        for (int i = 0; i < DCLevelDataProperty.cubesDropChance.Length; i++)
        {
            if (DCLevelDataProperty.cubesDropChance[i] > 0 && (includeSpecialTypes || cubeTypes[i] != (int)CubeType.Item))
            {
                return i;
            }
        }

        return UnityEngine.Random.Range(0, cubeTypes.Length);
    }

    /// <summary>
    /// Cached result of FindValidMoves. HasValidMoves only returns the last computed value.
    /// </summary>
    bool hasValidMovesFlag = false;

    public bool HasValidMoves
    {
        get { return this.hasValidMovesFlag; }
    }

    /// <summary>
    /// Any tracked eel counts as a valid move, even when the base check finds none.
    /// </summary>
    public void FindValidMoves()
    {
        hasValidMovesFlag = this.hasValidMoves();
        if (!hasValidMovesFlag && this.eelCubes.Count > 0) hasValidMovesFlag = true;
    }

    /// <summary>
    /// Linear scan of the whole board for the game tile whose transform is this tile's. Returns
    /// null when no game tile owns it.
    /// </summary>
    public GameTile<Transform> GetGameTileFromTile(Tile pTile)
    {
        for (int y = 0; y < this.BoardHeight; y++)
		{
            for (int x = 0; x < this.BoardWidth; x++ )
            {
                GameTile<Transform> gameTile = this.gameBoard[x, y];

                if (gameTile.UserData == pTile.transform)
                {
                    return gameTile;
                }
            }
		}

        return null;
    }

    public UnityEngine.Transform GetTilePrefabWithName(string tileName)
    {
        foreach (UnityEngine.Transform prefab in tilePrefabs)
        {
            if (prefab.name == tileName)
            {
                return prefab;
            }
        }

        return null;
    }

    /// <summary>
    /// Inverse of GetStatIndex(DCTile). Tile stats start after all cube and obstacle stats plus one
    /// extra slot, and only DCTile prefabs are counted. Example: 6 cube prefabs and 4 obstacles
    /// give a start of 11, so index 13 names the third DCTile prefab. An index with no match
    /// returns an empty string.
    /// </summary>
    public string GetTileNameFromStatIndex(int index)
    {
        int startingIndex = this.cubePrefabs.Length + this.obstaclePrefabs.Length + 1;

        for (int i = 0, iTp = 0; i < this.tilePrefabs.Length; i++)
        {
            if (GetTileFromObject(this.tilePrefabs[i]) is DCTile)
            {
                if (iTp + startingIndex == index)
                {
                    return this.tilePrefabs[i].name;
                }
                ++iTp;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Null when the object has no DCCube component.
    /// </summary>
    public static DCCube GetDiggyCubesCubeFromObject(UnityEngine.Transform gameObject)
    {
        try
        {
            return gameObject.GetComponent<DCCube>();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// First cube prefab whose DCCube type matches, or null when none does.
    /// </summary>
    public UnityEngine.GameObject GetCubePrefabOfType(int cubeType)
    {
        foreach (UnityEngine.Transform iter in this.cubePrefabs)
        {
            DCCube dcCube = iter.gameObject.GetComponent<DCCube>();
            if (dcCube.Type == cubeType)
            {
                return iter.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// First tile, in row order, whose cube has a non-normal status or is an eel; null when there
    /// is none.
    /// </summary>
    public GameTile<Transform> GetCubesWithBombsAndEels()
    {
        foreach (GameTile<Transform> gameTile in this.gameBoard.AllTilesByRow())
        {
            if (GetCubeFromGameTile(gameTile, 1) as DCCube != null)
            {
                DCCube cube = GetCubeFromGameTile(gameTile, 1) as DCCube;

                if (cube)
                {
                    if (cube.CubeStatusProperty != CubeStatus.Normal ||
                        cube.IsEel() == true)
                    {
                        return gameTile;
                    }
                }
            }
        }

        return null;
    }

    public static DCCube GetDCCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer)
    {
        Tile tile = null;
        return GetDCCubeFromGameTile(gameTile, tileLayer, out tile);
    }

    /// <summary>
    /// Returns null for tiles that are not normal. The object is read through DCTile when the cast
    /// works. A tile of another type throws on the cast, is logged unless DISABLE_LOGS is set, and
    /// is read through the base Tile instead. The out parameter carries the tile found in either
    /// case.
    /// </summary>
    public static DCCube GetDCCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer, out Tile tile)
    {
        UnityEngine.Transform tileObject = gameTile.UserData;

        tile = tileObject.GetComponent<Tile>();

        if (tile.IsNormal == false) return null;

        UnityEngine.Transform gameObject = null;
        try
        {
            DCTile dcTile = (DCTile)tile;
            gameObject = dcTile.GetObject(tileLayer);
        }
        catch (Exception err)
        {
            if (DISABLE_LOGS == false)
                Debug.Log("Exception failed for " + tile.gameObject.name + "\n" + err.Message);

            gameObject = tile.GetObject(tileLayer);
        }

        return gameObject ? gameObject.GetComponent<DCCube>() : null;
    }

    /// <summary>
    /// Score levels end once the score objective is reached; every other objective type needs both
    /// the cube goals and the tile goals met. Unlike IsLevelWon, this does not look at the
    /// no-valid-moves stat.
    /// </summary>
    public bool IsEndOfGame()
    {
        if (DiggyCubesGameScene.winFromCheats)
            return true;

        if (DiggyCubesGameScene.loseFromCheats)
            return false;

        bool result = false;
        if (this.GetLevelObjectiveType == LevelObjectiveType.BeatScore && this.HasScoreObjectiveAchieved())
        {
            result = true;
        }
        else if (this.GetLevelObjectiveType != LevelObjectiveType.BeatScore && this.HasAchievedAllObjectives())
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Checks whether the current board is the last board of the level.
    /// </summary>
    public bool IsOnLastBoard()
    {
        // With an empty board list Count - 1 is -1, so any index counts as the last board.
        if (this.boardIndex >= this.LevelBoards.Count - 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces the bomb helper targets with the given tiles.
    /// </summary>
    public void AddListToBombHelperCluster(List<GameTile<Transform>> gameTiles)
    {
        // Clearing first makes this a replacement of the targets, not an append.
        this.ResetBombHelperTargets();
        gameTiles.ForEach((gameTile) =>
        {
            this.bombHelperTargets.AddTileToCluster(gameTile);
        });
    }

    public void ResetBombHelperTargets()
    {
        this.bombHelperTargets.ClearCluster();
    }

    /// <summary>
    /// A tile that cannot hold a cube is never combinable. An eel combines regardless of blockers
    /// or item state. Any other cube must not be a Blocker, must not be an item, and must have
    /// either no layer-0 blocker or one that allows combining. In this class layer 1 holds cubes
    /// and layer 0 holds cages.
    /// </summary>
    protected override bool isCombinableCallback(GameTile<Transform> tile)
    {
        if (!this.canHoldCubeInTileCallback(tile))
        {
            return false;
        }

        Cube cube = GameScene.GetCubeFromGameTile(tile, 1);
        if (((DCCube)cube).IsEel())
        {
            return true;
        }

        Blocker blocker = GameScene.GetCubeFromGameTile(tile, 0) as Blocker;

        return !(cube is Blocker) && (blocker == null || blocker.IsCombinable) && !((DCCube)cube).IsAnItem;
    }

    /// <summary>
    /// Spawns a cube on the cube layer of the given tile and tracks eels.
    /// </summary>
    public UnityEngine.Transform spawnCube(UnityEngine.Transform prefab, GameTile<Transform> gameTile, UnityEngine.Vector3 spawnPos, bool animateMove = true, float pAnimationSpeed = NEW_CUBE_SPAWN_SPEED, float pDelay = 0)
    {
        // Eels are recorded so FindValidMoves can count them and DespawnCube can drop them again.
        UnityEngine.Transform cubeObject = this.spawnObject(prefab, gameTile, spawnPos, 1, animateMove, pAnimationSpeed, pDelay);

        DCCube cube = cubeObject.GetComponent<DCCube>();
        if (cube != null && cube.IsEel())
        {
            this.eelCubes.Add(cube);
        }

        return cubeObject;
    }

    /// <summary>
    /// Spawns a cube on the cube layer of the given tile, moving it in with its starting animation.
    /// </summary>
    public UnityEngine.Transform spawnCubeWithStartingAnimation(UnityEngine.Transform prefab, GameTile<Transform> gameTile, UnityEngine.Vector3 spawnPos, bool animateMove = true, float pAnimationSpeed = NEW_CUBE_SPAWN_SPEED, float pDelay = 0)
    {
        // Unlike spawnObject, this does not reset the scale or assign the cube's gameScene. It
        // plays the cube's starting animation for the move.
        int x = (int)gameTile.X;
        int y = (int)gameTile.Y;

        UnityEngine.Transform cubeObject = this.objectPool.Spawn(prefab, spawnPos, UnityEngine.Quaternion.identity);
        cubeObject.parent = this.transform;
        // Spawn takes a world position. After parenting, the position is set again as local, so
        // spawnPos is relative to the scene.
        cubeObject.localPosition = spawnPos;
        cubeObject.localRotation = UnityEngine.Quaternion.identity;

        Cube cube = GameScene.GetCubeFromObject(cubeObject);
        if (cube != null)
        {
            cube.Reset();
        }
        else if (DISABLE_LOGS == false)
        {
            Debug.Log("BREAK POINT");
        }

        if (animateMove && cube is DCCube)
        {
            ((DCCube)cube).AnimateTranslationToWithStartingAnimation(x, -y, pAnimationSpeed, EaseType.EaseOutQuad, pDelay);
        }
        else
        {
            // Without animation the cube snaps to its cell. Rows run downward, so row y sits at
            // local -y.
            cubeObject.localPosition = new UnityEngine.Vector3(x, -y, spawnPos.z);
        }

        Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
        // The tile owns the cube on layer 1 from this point on, before any move animation has
        // finished.
        tile.SetObject(cubeObject, 1);

        return cubeObject;
    }

    /// <summary>
    /// Spawns a cage on the cage layer of the given tile.
    /// </summary>
    public UnityEngine.Transform spawnCage(UnityEngine.Transform prefab, GameTile<Transform> gameTile, UnityEngine.Vector3 spawnPos)
    {
        return this.spawnObject(prefab, gameTile, spawnPos, 0, false, NEW_CUBE_SPAWN_SPEED, 0f);
    }

    /// <summary>
    /// Spawns an object from the pool and places it on the given layer of the tile.
    /// </summary>
    public UnityEngine.Transform spawnObject(UnityEngine.Transform prefab, GameTile<Transform> gameTile, UnityEngine.Vector3 spawnPos, int tileLayer, bool animateMove = true, float pAnimationSpeed = NEW_CUBE_SPAWN_SPEED, float pDelay = 0)
    {
        // Places the object at spawnPos (local to the scene) and resets its rotation and scale. A
        // DCCube with no gameScene gets this scene, and the cube is reset. The object is then
        // either tweened to (x, -y) or snapped there. The tile registers it on the given layer at
        // once, so board queries see the object while it is still moving. Example: tile (3, 5)
        // with spawnPos (3, 8, 1) tweens from local (3, 8) to (3, -5).
        int x = (int)gameTile.X;
        int y = (int)gameTile.Y;

        UnityEngine.Transform spawnedObject = this.objectPool.Spawn(prefab, spawnPos, UnityEngine.Quaternion.identity);
        spawnedObject.parent = this.transform;
        spawnedObject.localPosition = spawnPos;
        spawnedObject.localRotation = UnityEngine.Quaternion.identity;
        spawnedObject.localScale = UnityEngine.Vector3.one;

        Cube cube = GameScene.GetCubeFromObject(spawnedObject);
        DCCube dcCube = cube as DCCube;
        if (dcCube != null && dcCube.gameScene == null)
        {
            dcCube.gameScene = this;
        }

        if (cube != null)
        {
            cube.Reset();
        }
        else if (DISABLE_LOGS == false)
        {
            Debug.Log("BREAK POINT");
        }

        if (animateMove && cube is DCCube)
        {
            ((DCCube)cube).AnimateTranslationTo(x, -y, pAnimationSpeed, EaseType.EaseOutQuad, pDelay, null, null, null);
        }
        else
        {
            spawnedObject.localPosition = new UnityEngine.Vector3(x, -y, spawnPos.z);
        }

        Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
        tile.SetObject(spawnedObject, tileLayer);

        return spawnedObject;
    }

    /// <summary>
    /// Kills the cube's running tweens, stops tracking it as an eel and despawns it.
    /// </summary>
    public void DespawnCube(UnityEngine.Transform cubeObject, Tile tile, int layer)
    {
        // Kills every tween on the cube's transform, so no running move keeps acting on the object
        // after it is despawned, and drops the cube from the eel list. Exceptions in that cleanup
        // are swallowed so the despawn below still runs.
        DCCube cube = cubeObject.GetComponent<DCCube>();
        if (cube != null)
        {
            try
            {
                List<Tweener> tweeners = HOTween.GetTweenersByTarget(cube.transform, true);
                tweeners.ForEach((tweener) =>
                {
                    HOTween.Kill(tweener);
                });
                tweeners.Clear();

                if (cube.IsEel())
                {
                    this.eelCubes.Remove(cube);
                }
            }
            catch (Exception)
            {
            }
        }

        this.despawnCube(cubeObject, tile, layer);
    }

    /// <summary>
    /// The layer is cleared only if the tile still points at this object, so a tile that already
    /// received a new object keeps it. Unlike DespawnCube, this kills no tweens and leaves the eel
    /// list alone.
    /// </summary>
    protected override void despawnCube(UnityEngine.Transform cubeObject, Tile tile, int layer)
    {
        this.objectPool.Despawn(cubeObject);

        if (tile.GetObject(layer) == cubeObject)
        {
            tile.SetObject(null, layer);
        }
    }

    /// <summary>
    /// Despawns the cube and drops a new random cube into its tile.
    /// </summary>
    public void ReplaceCube(UnityEngine.Transform cubeObject, Tile tile, int layer)
    {
        // The new cube starts above the board: at the tile's X, at a height from DCSpawnCubesState
        // for that X, and at z 1. Item types are excluded, and the cube falls in at the standard
        // spawn speed.
        this.despawnCube(cubeObject, tile, layer);

        GameTile<Transform> gameTile = this.GetGameTileFromTile(tile);
        float dropHeight = (int)DCSpawnCubesState.GetDropHeightForRow((int)gameTile.X);
        UnityEngine.Vector3 spawnPos = new UnityEngine.Vector3(gameTile.X, dropHeight, 1f);

        int cubeType = this.GetRandomCubeType(false);
        this.spawnCube(this.cubePrefabs[cubeType], gameTile, spawnPos, true, NEW_CUBE_SPAWN_SPEED, 0f);
    }

    private bool tutorialFailedCondition = false;
    public bool TutorialFailedCondition { get { return tutorialFailedCondition; } }

    /// <summary>
    /// Loads the next board from the data structures.
    /// </summary>
    public void LoadNextBoard()
    {
        // Advances first, which is why LoadLevel sets the index to -1 to load board 0. The board
        // data comes from IngameDataLoader, not from LevelBoards.
        this.boardIndex++;

        DCBoardData boardData = IngameDataLoader.GetInstance().BoardDataList[this.boardIndex];

        if(this.tutorialSystem != null)
        {
            // Tutorial execution per board
            bool tutorialAllowed = true;
            // Levels 8 and 9 start their tutorial only when an equipped pub's id contains
            // "PUFFER_FISH". Otherwise the tutorial is skipped and TutorialFailedCondition becomes
            // true.
            if (PlayerProfile.GetInstance().SelectedLevel == 8 || PlayerProfile.GetInstance().SelectedLevel == 9)
            {
                string[] currentPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();

                bool hasPuffer = false;
                foreach (string p in currentPubs)
                {
                    if (p.Contains("PUFFER_FISH"))
                    {
                        hasPuffer = true;
                        break;
                    }
                }

                tutorialAllowed = hasPuffer;
                if(!tutorialAllowed)
                {
                    tutorialFailedCondition = true;
                }
            }

            if (tutorialAllowed)
            {
                this.tutorialSystem.CheckForTutorial(TutorialType.LEVEL, PlayerProfile.GetInstance().SelectedLevel.ToString());
            }
        }

        // Board size is set first, because the arrays below and the camera fitting use it.
        this.BoardWidth = boardData.boardWidth;
        this.BoardHeight = boardData.boardHeight;

        this.levelData.boardTilesData = new string[boardData.boardHeight];
        this.levelData.boardCubesData = new string[boardData.boardHeight];
        this.levelData.boardCagesData = new string[boardData.boardHeight];
        this.levelData.boardWallsData = new string[boardData.boardHeight];
        ((DCLevelData)this.levelData).whirlpoolData = new bool[boardData.boardHeight][];
        ((DCLevelData)this.levelData).boardBombsData = new string[boardData.boardHeight][];

        for (int i = 0; i < boardData.boardHeight; i++)
        {
            // Each row becomes one comma-joined string, the format that parseBoardData and
            // GetEmptyTiles split again.
            this.levelData.boardTilesData[i] = string.Join(",", boardData.tileLayer[i]);
            this.levelData.boardCubesData[i] = string.Join(",", boardData.cubeLayer[i]);
            this.levelData.boardCagesData[i] = string.Join(",", boardData.cageLayer[i]);
            this.levelData.boardWallsData[i] = string.Join(",", boardData.wallLayer[i]);

            ((DCLevelData)this.levelData).boardBombsData[i] = new string[boardData.boardWidth];
            ((DCLevelData)this.levelData).whirlpoolData[i] = new bool[boardData.boardWidth];

            // Bomb types and whirlpools keep a per-cell jagged layout, indexed [row][column].
            for (int j = 0; j < boardData.boardWidth; j++)
            {
                ((DCLevelData)this.levelData).boardBombsData[i][j] = boardData.bombTypes[i][j];
                ((DCLevelData)this.levelData).whirlpoolData[i][j] = boardData.whirlPools[i][j];
            }
        }

        // The camera is centred first and zoomed second. The particle and tutorial cameras then
        // copy its position and size, so their overlays line up with the board.
        this.CenterCameraViewToBoard();
        this.FitBoardWidth(this.BoardWidth, this.BoardHeight, 10.0f, 30.0f);

        for (int i = 0; i < ParticleManager.Instance.ParticlesCameras.Count; ++i)
        {
            ParticleManager.Instance.ParticlesCameras[i].orthographicSize = this.MainCamera.orthographicSize;
            ParticleManager.Instance.ParticlesCameras[i].transform.position = this.MainCamera.transform.position;
        }

        this.tutorialCamera.orthographicSize = this.MainCamera.orthographicSize;
        this.tutorialCamera.transform.position = this.MainCamera.transform.position;

        DCGachaState gachaState = this.diggyFlow.GetBaseState((int)DiggyCubesFlow.GameState.Gacha) as DCGachaState;
        // Pools are sized from the blank-tile count of the board just loaded.
        this.initializeObjectPool();
    }

    /// <summary>
    /// Centers the camera view to board to avoid unnessary zoom-in.
    /// </summary>
    private void CenterCameraViewToBoard()
    {
        // Cells are one unit wide and tall, with centres at integer coordinates. An even width of
        // 8 centres x at 4 - 0.5 = 3.5, halfway between columns 3 and 4. An odd width of 7 uses 7
        // / 2 = 3, the middle column.
        float w = 1;
        float h = 1;

        // Integer division makes this 1 over half the height. Height 8 gives 8 / (8 * 4) = 0.25,
        // so y = -(4 + 0.5 - 0.25) = -4.25.
        float portion = (float)this.BoardHeight / (float)(this.BoardHeight * (this.BoardHeight / 2));

        //there is always a case not to have -0.5, so introduce both cases.
        if (this.BoardWidth % 2 == 0)
        {
            this.MainCamera.transform.position = new Vector3((this.BoardWidth / 2) - (w / 2.0f), -((this.BoardHeight / 2) + (h / 2.0f) - portion), this.MainCamera.transform.position.z);
        }
        else
        {
            this.MainCamera.transform.position = new Vector3(this.BoardWidth / 2, -((this.BoardHeight / 2) + (h / 2.0f) - portion), this.MainCamera.transform.position.z);
        }
    }

    /// <summary>
    /// Fits the board to fill the whole width of the given screen
    /// </summary>
    private bool FitBoardWidth(int boardWidthUnit, int boardHeightUnit, float marginWidth = 0, float marginHeight = 0, float threshold = 0.01f)
    {
        // Picks an orthographic size at which the board's width spans the screen minus both side
        // margins, then grows it while the board plus the top GUI does not fit vertically.
        // Orthographic size is half the view height in world units. Example: a 1080 x 1920 screen,
        // 8 columns and a margin of 10 give 1060 pixels, a size of 1920 * 8 / 2120 ≈ 7.25, and
        // about 132.5 pixels per unit.
        float boardWidthPixel = Screen.width - (marginWidth * 2);

        float newOrthoSize = (float)(Screen.height * boardWidthUnit) / (boardWidthPixel * 2);

        float unitSize = (float)Screen.height / (newOrthoSize * 2);

        // Despite the name, this is in world units: the board's rows plus the vertical margins
        // converted from pixels.
        float boardHeightPixel = boardHeightUnit + (marginHeight * 2) / unitSize;

        float stretchRatio = ScreenPosition.GetInstance().GetStretchRatio(this.transform.FindChild("TopGUI"), newOrthoSize);
        // The top GUI's height in world units, scaled by its stretch ratio at the current size.
        float topGUIHeight = 235f * stretchRatio / 100;

        float availableViewHeightTopPixel = Screen.height / unitSize;
        float availableViewHeightBottomPixel = availableViewHeightTopPixel - topGUIHeight;

        // Each pass sets the view to exactly the board height plus the GUI height, then recomputes
        // the GUI height for the new size. It stops once the free height changes by no more than
        // threshold between passes.
        while (availableViewHeightBottomPixel < boardHeightPixel)
        {
            float restH = boardHeightPixel + topGUIHeight;

            newOrthoSize = restH / 2;

            unitSize = (float)Screen.height / (newOrthoSize * 2);

            boardHeightPixel = boardHeightUnit + (marginHeight * 2) / unitSize;

            stretchRatio = ScreenPosition.GetInstance().GetStretchRatio(this.transform.FindChild("TopGUI"), newOrthoSize);
            topGUIHeight = 235f * stretchRatio / 100;

            availableViewHeightTopPixel = Screen.height / unitSize;

            if (Mathf.Abs(availableViewHeightBottomPixel - (availableViewHeightTopPixel - topGUIHeight)) <= threshold)
                break;

            availableViewHeightBottomPixel = availableViewHeightTopPixel - topGUIHeight;
        }

        this.MainCamera.orthographicSize = newOrthoSize;

        // Returns false on every path; the outcome is the camera size set just above.
        return false;
    }

    /// <summary>
    /// Creates the tiles in the indicated location from game board data.
    /// </summary>
    protected override UnityEngine.Transform createTileCallback(uint x, uint y)
    {
        // Spawns the tile prefab that parseBoardData chose for the cell, at depth 4, then sets the
        // position again as local after parenting. The row is negated through a signed int so rows
        // run downward.
        int tileIndex = this.tilesIndexData[System.Math.Abs(y), x];
        UnityEngine.Transform tileObject = this.objectPool.Spawn(this.tilePrefabs[tileIndex], new UnityEngine.Vector3(x, -y, 4), UnityEngine.Quaternion.identity);
        tileObject.parent = this.transform;
		
		int yy = (int) y;
		yy *= -1;
		
        tileObject.localPosition = new UnityEngine.Vector3(x, yy, 4);
		

        return tileObject;
    }

    [SerializeField]
    public UnityEngine.GameObject targetBorderPUB;

    [SerializeField]
    public UnityEngine.GameObject topLeftBorderPUB;

    [SerializeField]
    public UnityEngine.GameObject botLeftBorderPUB;

    [SerializeField]
    public UnityEngine.GameObject topRightBorderPUB;

    [SerializeField]
    public UnityEngine.GameObject botRightBorderPUB;

    /// <summary>
    /// Number of cubes currently moving. CheckIfCubesAreMoving reports whether it is above zero.
    /// </summary>
    [SerializeField]
    public int movingCubesCounter = 0;

    /// <summary>
    /// Restart the level to its initialized state
    /// </summary>
    public void DiggyCubesReloadBoard()
    {
        // On the first call nothing is torn down. Later calls clear the current board before a new
        // one is built, and they return early while cubes are moving or combining.
        if (this.initialized == true)
        {
            //If cubes are moving/combining in the current board, no resetting for now.
            if (this.isCubesMoving() || this.isCubesCombining())
            {
                if (DISABLE_LOGS == false)
                    Debug.LogError("please wait until the board is stable before restarting");
                return;
            }

            //Guarantees border only appears once
            borderSetup.ResetUsedBorders();

            //Clean up cubes and tiles
            foreach (GameTile<Transform> gameTile in this.gameBoard.AllTilesByRow())
            {
                // Blockers are despawned outright, without using up their durability.
                this.UpdateBlocker(gameTile, true);
                Tile tile = GetTileFromObject(gameTile.UserData);
                if (tile is DCTile)
                {
                    DCTile dcTile = (DCTile)tile;
                    dcTile.ResetTile();
                }
                // All four object layers of each tile are cleared. Cubes are killed, and each one
                // is despawned in its kill callback.
                for (int i = 0; i < 4; i++)
                {

                    UnityEngine.Transform obj = ((DCTile)tile).GetObject(i);

                    if (obj == false) continue;

                    DCCube cube = GetDiggyCubesCubeFromObject(obj);

                    if (cube != null)
                    {
                        // Copies the loop variable so each callback despawns from its own layer. A
                        // lambda capturing i directly would see its value after the loop has moved
                        // on.
                        int layer = i;
                        cube.TriggerKill(false, null, () =>
                        {
                            this.despawnCube(obj, tile, layer);
                        });
                    }
                }

                // The tile object goes back to the pool and the game tile is unlinked, before
                // createGameBoard builds fresh tiles.
                this.objectPool.Despawn(gameTile.UserData);
                gameTile.UserData = null;
            }

            //Clean up walls, if there are any
            foreach (UnityEngine.Transform wallObject in this.wallGrid.AllWallObjectsForDelete())
            {
                Wall wall = GetWallFromObject(wallObject);

                wall.Kill();

                this.despawnWall(wallObject);
            }
        }

        this.initialized = true;

        // Make a new gameboard
        this.createGameBoard();
    }

    /// <summary>
    /// Parses data from the expected table structure and creates indices from it.
    /// </summary>
    protected override void parseBoardData()
    {
        // Resets a static flag on DCBlocker at every parse, since statics survive from one board
        // to the next.
        DCBlocker.isAMultiplyingBlockerBroken = false;
        // Maps prefab index to cube type. GetRandomCubeType and GetPrefabIndexOfCubeType rely on
        // this mapping.
        this.cubeTypes = new int[this.cubePrefabs.Length];
        for (int i = 0; i < this.cubePrefabs.Length; i++)
        {
            Cube cube = GetCubeFromObject(this.cubePrefabs[i]);

            this.cubeTypes[i] = cube.Type;
        }

        this.tilesIndexData = new int[this.BoardHeight,this.BoardWidth];
        this.IterateThroughBoard((x, y) =>
        {
            // A tile cell whose name matches no prefab falls back to prefab 0.
            this.tilesIndexData[y, x] = this.AssignPrefabIndex(x, this.levelData.boardTilesData[y], this.tilePrefabs, 0);

        });

        this.cubesIndexData = new int[this.BoardHeight, this.BoardWidth];
        this.IterateThroughBoard((x, y) =>
        {
            string boardCubesLine = this.levelData.boardCubesData[y];
            string[] boardCubesData = boardCubesLine.Split(GameScene.DataSeparator, StringSplitOptions.RemoveEmptyEntries);

            this.cubesIndexData[y, x] = this.AssignPrefabIndex(x, boardCubesLine, this.cubePrefabs, -1);

            // A cube cell that matches no prefab stays -1, unless its text is "e", which is stored
            // as -2. Example: the row "Red,Blue,e", with no prefab named e, gives -2 at x = 2.
            if (this.cubesIndexData[y, x] == -1 && boardCubesData[x] == "e")
            {
                this.cubesIndexData[y, x] = -2;
            }
        });

        this.cagesIndexData = new int[this.BoardHeight, this.BoardWidth];
        this.IterateThroughBoard((x, y) =>
        {
            this.cagesIndexData[y, x] = this.AssignPrefabIndex(x, this.levelData.boardCagesData[y], this.obstaclePrefabs, -1);
        });

        // Drop chances are padded with zeros so every cube prefab has an entry.
        this.cubeDropChances = new float[this.cubePrefabs.Length];
        for (int i = 0; i < this.cubePrefabs.Length; i++)
        {
            if (i < this.levelData.cubesDropChance.Length)
            {
                this.cubeDropChances[i] = this.levelData.cubesDropChance[i];
            }
            else
            {
                this.cubeDropChances[i] = 0;
            }
        }
    }

    /// <summary>
    /// Iterates through the whole board width and height and executes an action to all iterated elements.
    /// </summary>
    /// <param name="callback">Callback.</param>
    private void IterateThroughBoard(BoardIterateCallback callback)
    {
        // Calls back with (column, row), matching the [y, x] indexing used by the callers.
        for (int i = 0; i < this.BoardHeight; i++)
        {
            for (int j = 0; j < this.BoardWidth; j++)
            {
                callback(j, i);
            }
        }
    }

    private int AssignPrefabIndex(int x, string boardDataValues, UnityEngine.Transform[] prefabs, int defaultIndexValue)
    {
        // Splits the row by GameScene.DataSeparator and drops empty entries, so an empty cell
        // shifts the later cells left. Returns the first prefab whose name equals the cell at x,
        // or defaultIndexValue.
        string[] boardCubesData = boardDataValues.Split(GameScene.DataSeparator, StringSplitOptions.RemoveEmptyEntries);

        for (int k = 0; k < prefabs.Length; k++)
        {
            if (boardCubesData[x] == prefabs[k].name)
            {
                return k;
            }

        }

        return defaultIndexValue;
    }

    /// <summary>
    /// Creates the object pools for the cubes, cages and tiles of the level.
    /// Cubes that can drop get precreated instances; the others only get a pool.
    /// Cages and tiles get a pool only when the level uses them.
    /// </summary>
    protected override void initializeObjectPool()
    {
        // Splits the non-blank cells evenly among the cube prefabs. Example: an 8 x 9 board with
        // 12 blank cells has 60 others; with 6 prefabs, each droppable cube gets 10 precreated
        // instances.
        int emptyTiles = this.GetEmptyTiles();
        int nonEmptyTiles = (this.BoardWidth * this.BoardHeight) - emptyTiles;
        int instances = nonEmptyTiles / this.cubePrefabs.Length;

        for (int i = 0; i < this.cubePrefabs.Length; i++)
        {
            UnityEngine.Transform cube = this.cubePrefabs[i];

            // The two branches are exact complements, so every cube prefab gets a pool. Only the
            // ones with a positive drop chance get instances made ahead of time.
            if ((i < this.DCLevelDataProperty.cubesDropChance.Length) && (this.DCLevelDataProperty.cubesDropChance[i] > 0))
            {
                this.objectPool.CreatePool(cube);
                this.objectPool.PrecreateInstances(cube, instances);
            }
            else if ((i >= this.DCLevelDataProperty.cubesDropChance.Length) || (this.DCLevelDataProperty.cubesDropChance[i] <= 0))
            {
                this.objectPool.CreatePool(cube);
            }
        }

        foreach (UnityEngine.Transform cage in obstaclePrefabs)
        {
            // Cages and tiles get a pool only when IngameDataLoader counts at least one instance
            // of that prefab name.
            int cageInstances = IngameDataLoader.GetInstance().GetInstanceCount(cage.gameObject.name);

            if (cageInstances > 0)
            {
                this.objectPool.CreatePool(cage);
            }
        }

        foreach (UnityEngine.Transform tile in tilePrefabs)
        {
            int tileInstances = IngameDataLoader.GetInstance().GetInstanceCount(tile.gameObject.name);

            if (tileInstances > 0)
            {
                this.objectPool.CreatePool(tile);
            }
        }
    }

    /// <summary>
    /// Counts the cells whose tile name contains "Blank". It splits by a plain comma, the separator
    /// LoadNextBoard joins with.
    /// </summary>
    private int GetEmptyTiles()
    {
        string[] tilesData = this.DCLevelDataProperty.boardTilesData;

        int counter = 0;
        for (int i = 0; i < this.BoardHeight; i++)
        {
            string[] tileData = tilesData[i].Split(',');

            for (int j = 0; j < this.BoardWidth; j++)
            {
                if (tileData[j].Contains("Blank"))
                {
                    counter++;
                }
            }
        }

        return counter;
    }

    /// <summary>
    /// Updates the game flow and restarts when the flow has ended.
    /// </summary>
    protected override void Update()
    {
        // Outside standalone mode, nothing runs until initialized is set.
        if (this.StandAlone == false && this.initialized == false)
        {
            return;
        }

        // A false return from the flow ends the run and restarts the scene.
        if (this.diggyFlow.Update() == false)
        {
            this.Restart();
        }
    }

    public List<DCCube> convertingCubes = new List<DCCube>();

    /// <summary>
    /// Eels currently on the board. spawnCube adds to it, DespawnCube removes from it, and
    /// FindValidMoves reads it.
    /// </summary>
    private List<DCCube> eelCubes = new List<DCCube>();

    /// <summary>
    /// Returns -1 when the cube layer holds no DCCube.
    /// </summary>
    public int getMyCubeTypeCallback(GameTile<Transform> tile)
    {
        DCCube cube = GetCubeFromGameTile(tile, 1) as DCCube;
        if (cube == null)
        {
            return -1;
        }
        return cube.Type;
    }

    /// <summary>
    /// Identifies if tile is a normal tile.
    /// </summary>
    public bool IsTileNormal(GameTile<Transform> gameTile)
    {
        Tile tile = GameScene.GetTileFromObject(gameTile.UserData);

        return tile.IsNormal;
    }

    public override void writeLevelData(JsonWriter writer, GameScene gameScene)
    {
        // Wraps the level data in a SaveData so the writer emits it as one object.
        // updateLevelDataFromBoardData expects the same wrapper back.
        this.saveData = new SaveData();
        this.saveData.levelData = this.levelData;

        writer.Write(saveData);
    }

    protected override void updateLevelDataFromBoardData(LevelData lvlData, object boardData)
    {
        base.updateLevelDataFromBoardData(lvlData, boardData);

        SaveData saveData = boardData as SaveData;

        // Only the score target, the moves and the cube goals are copied. A missing goal list
        // becomes one zero per cube prefab.
        lvlData.scoreTarget[0] = saveData.levelData.scoreObjective;
        lvlData.objConfig = saveData.levelData.movesAvailable;
        lvlData.targetNumber = (saveData.levelData.collectCubesObjectives ?? Enumerable.Repeat(0, this.cubePrefabs.Length)).ToList();
    }

    /// <summary>
    /// Whether the level has been loaded.
    /// </summary>
    private bool hasInitialized = false;
    public bool HasInitialized
    {
        get
        {
            return this.hasInitialized;
        }
    }

    /// <summary>
    /// Set to -1 during LoadLevel so that LoadNextBoard's increment lands on board 0.
    /// </summary>
    private int boardIndex = 0;
    public int BoardIndex
    {
        get
        {
            return this.boardIndex;
        }
    }

    private List<string> levelBoards = new List<string>();
    public List<string> LevelBoards
    {
        get
        {
            return this.levelBoards;
        }
    }

    /// <summary>
    /// Set in LoadLevel: true for numericalID 7 and above.
    /// </summary>
    private bool doesLevelRewardCombosWithPearls = true;
    public bool DoesLevelRewardCombosWithPearls
    {
        get
        {
            return this.doesLevelRewardCombosWithPearls;
        }
    }

    /// <summary>
    /// Loads the level.
    /// </summary>
    public override void LoadLevel()
    {
        this.hasInitialized = true;


        // Per-level counters restart before any data is loaded.
        this.gachaponUseCounter = 0;
        this.totalCubesOnCollect = 0;
        this.collectionCount = 0;
        ((DiggyCubesGameStats)this.gameStats).ResetDCStat();

        this.UpdateLevelNameToSelectedLevelOnMap();

		// LevelName holds the selected level number as text, so int.Parse accepts it; a
		// non-numeric name would make it throw FormatException.
		RawDCLevelData rawData = AdventureMapLoader.GetInstance().GetRawDCLevelData(int.Parse(this.LevelName));
		
        this.levelData = new DCLevelData();
        // Levels numbered 7 and above reward combos with pearls; lower levels don't.
        if (rawData.numericalID >= 7)
        {
            this.doesLevelRewardCombosWithPearls = true;
        }
        else
        {
            this.doesLevelRewardCombosWithPearls = false;
        }

        DCLevelData currentLevelData = (DCLevelData)this.levelData;

        currentLevelData.movesAvailable = rawData.constraintsValue;
        // The bronze score is the pass mark that HasScoreObjectiveAchieved checks.
        currentLevelData.scoreObjective = rawData.scoreBronze;

		currentLevelData.scoreSilver = rawData.scoreSilver;
		currentLevelData.scoreGold = rawData.scoreGold;
		currentLevelData.rescue = rawData.rescue;
		currentLevelData.isLitter = rawData.isLitter;

        // Goals and drop weights are sized to the cube prefab count. Extra raw values are dropped
        // and missing ones become 0, so both arrays stay index-aligned with cubePrefabs.
        currentLevelData.collectCubesObjectives = new int[this.cubePrefabs.Length];
        for (int i = 0; i < this.cubePrefabs.Length; i++)
        {
            if (i < rawData.cubesGoals.Count)
            {
                currentLevelData.collectCubesObjectives[i] = rawData.cubesGoals[i];
            }
            else
            {
                currentLevelData.collectCubesObjectives[i] = 0;
            }
        }

        currentLevelData.cubesDropChance = new int[this.cubePrefabs.Length];

        for (int i = 0; i < this.cubePrefabs.Length; i++)
        {
            if (i < rawData.cubesDropRateWeights.Count)
            {
                currentLevelData.cubesDropChance[i] = rawData.cubesDropRateWeights[i];
            }
            else
            {
                currentLevelData.cubesDropChance[i] = 0;
            }
        }

        currentLevelData.objectiveTileGoals = new Dictionary<string, int>();
        currentLevelData.isChargedBombEnabled = rawData.isChargedBombEnabled;
        currentLevelData.isBombEnabled = rawData.isBombEnabled;
        currentLevelData.isSwapEnabled = rawData.isSwapEnabled;
        currentLevelData.isLineBombEnabled = rawData.isLineBombEnabled;
        currentLevelData.isAreaBombEnabled = rawData.isAreaBombEnabled;
        currentLevelData.isColorBombEnabled = rawData.isColorBombEnabled;
        currentLevelData.isCrossBombEnabled = rawData.isCrossBombEnabled;

        currentLevelData.isTripleLineBombEnabled = rawData.isTripleLineBombEnabled;
        currentLevelData.isDoubleAreaBombEnabled = rawData.isDoubleAreaBombEnabled;
        currentLevelData.isColoredLineBombEnabled = rawData.isColoredLineBombEnabled;
        currentLevelData.isColoredAreaBombEnabled = rawData.isColoredAreaBombEnabled;
        currentLevelData.isSuperBombEnabled = rawData.isSuperBombEnabled;

        // Tile goals are copied one by one. A non-empty result makes the level a CollectTarget
        // level.
        foreach (string key in rawData.objectiveGoals.Keys)
        {
            currentLevelData.objectiveTileGoals.Add(key, rawData.objectiveGoals.Get(key));
        }
        this.levelBoards = rawData.boards;

        this.boardIndex = -1;
        // Must follow the data setup above, because loading the first board builds the level
        // arrays and creates pools sized from the drop chances.
        this.LoadNextBoard();
        // Without charged bombs, every gachapon view and the mana display are hidden. With them,
        // each view starts its pre-game passive effects.
        if (!currentLevelData.isChargedBombEnabled)
        {
            for (int i = 0; i < this.uGuiHUD.GachaponViewCount(); i++)
            {
                this.uGuiHUD.GetGachaponView(i).gameObject.SetActive(false);
            }
            this.uGuiHUD.HideManaDisplay();
        }
        else
        {
            for (int i = 0; i < this.uGuiHUD.GachaponViewCount(); i++)
            {
                this.uGuiHUD.GetGachaponView(i).ActivatePreGamePassiveEffects();
            }
        }

        //set levelobjectivetype
        DetermineLevelObjectiveType();
    }

    /// <summary>
    /// Handles the charge gain of all the gachapons in this board. Ensures that all the gachapons will gain equal amount of charges.
    /// </summary>
    /// <param name="chargeAmount">Amount of charge to be gained</param>
    public void AddGachaponCharges(int chargeAmount)
    {
        // Don't do charge increments if you don't have gachapons
        if (PlayerProfile.GetInstance().GetCurrentlyEquippedPubs().Length <= 0)
            return;

        // Only views that hold a gachapon share the charge.
        int validGachaponViews = 0;
        for (int i = 0; i < this.uGuiHUD.GachaponViewCount(); i++)
        {
            if (this.uGuiHUD.GetGachaponView(i).Gachapon != null)
            {
                validGachaponViews++;
            }
        }

        // Gachapons are present in the scene, but it's not on the active gacha slots to begin with.
        if (validGachaponViews == 0)
            return;

        // Integer division splits the charge, with a floor of 1 and a cap of 9001. Example: a
        // charge of 5 over 2 gachapons gives 2 each; a charge of 1 over 3 gives 0, raised to 1
        // each.
        int safetyChargeAmount = Mathf.Clamp(chargeAmount / validGachaponViews, 1, 9001);

        for (int i = 0; i < this.uGuiHUD.GachaponViewCount(); i++)
        {
            if (this.uGuiHUD.GetGachaponView(i).Gachapon != null)
            {
                this.uGuiHUD.GetGachaponView(i).Gachapon.AddCharge(safetyChargeAmount);
            }
        }
    }

    /// <summary>
    /// Determines the level objective type of the level
    /// </summary>
    private void DetermineLevelObjectiveType()
    {
        // Checked in priority order. Tile goals give CollectTarget. Otherwise the first positive
        // cube goal picks Rescue, then CollectLitter, then CollectCube, according to the level
        // flags. With neither kind of goal, the level is BeatScore.
        DCLevelData _currentData = this.DCLevelDataProperty;

        if (_currentData.objectiveTileGoals != null && _currentData.objectiveTileGoals.Count > 0)
        {
            this.levelObjType = LevelObjectiveType.CollectTarget;
            return;
        }

        if (_currentData.collectCubesObjectives != null && _currentData.collectCubesObjectives.Count() > 0)
        {
            //any positive cube goal classifies it as a collect objective
            for (int i = 0, loopCount = _currentData.collectCubesObjectives.Length; i < loopCount; ++i)
            {
                if (_currentData.collectCubesObjectives[i] > 0)
                {
                    //NOTE: RESCUE AND LITTER MODES. Check what lvl type it is.
                    if (_currentData.rescue)
                    {
                        this.levelObjType = LevelObjectiveType.Rescue;
                    }
                    else if (_currentData.isLitter)
                    {
                        this.levelObjType = LevelObjectiveType.CollectLitter;
                    }
                    else
                    {
                        this.levelObjType = LevelObjectiveType.CollectCube;
                    }

                    return;
                }
            }
        }

        this.levelObjType = LevelObjectiveType.BeatScore;
    }

    /// <summary>
    /// Updates the level name to the level selected on the map.
    /// </summary>
    private void UpdateLevelNameToSelectedLevelOnMap()
    {
        // With no profile, the level name stays unchanged.
        if (PlayerProfile.GetInstance() == null) return;

        int selectedLevelOnMap = PlayerProfile.GetInstance().SelectedLevel;

        // Writes back the same value it just read.
        PlayerProfile.GetInstance().SelectedLevel = selectedLevelOnMap;

        this.LevelName = selectedLevelOnMap.ToString();
    }

    protected override void Awake()
    {
        _instance = this;

        this.gameHint.SetupHints(this);

        DCInGameResourceCollectionTracker.GetInstance().ResetCollection();
        
        this.boardAnalyzer = new BoardAnalyzer<Transform>();

        DCSoundManager.GetInstance().PlayInGameBGM();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Caps the frame rate at 60 for the scene.
        Application.targetFrameRate = 60;

        // The combination manager receives the board created here. The spawn delay manager below
        // is sized from BoardWidth and BoardHeight as they stand during Awake, before LoadLevel
        // loads any board.
        this.gameBoard = new DCGameBoard<Transform>();
        this.wallGrid = new WallGrid<Transform>();

        this.diggyFlow = new DiggyCubesFlow();

        this.combinationManager = new DCCombinationManager(this.gameBoard);

        this.gameStats = new DiggyCubesGameStats();

        this.objectPool = new ObjectPool(this);

        this.spawnDelayManager = new DelayManager<SpawnDelayData>(this.BoardWidth * this.BoardHeight, this.onExecuteDelayedSpawnEvent);

        this.lastSwappedCubes = new GameTile<Transform>[2];

        this.hintTiles = new List<GameTile<Transform>>();

        this.cubeTextStyle = new UnityEngine.GUIStyle() { alignment = UnityEngine.TextAnchor.MiddleCenter, fontSize = 20 };
        this.statsTextStyle = new UnityEngine.GUIStyle() { alignment = UnityEngine.TextAnchor.UpperLeft, fontStyle = UnityEngine.FontStyle.Bold, normal = { textColor = UnityEngine.Color.white }, fontSize = 30 };

        // Activate Charged Bomb
        PlayerProfile.GetInstance().PrintOutGachaponInventory();

        string[] pubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();

        this.UGuiHUD.InitGachaponSlots();
        int numberOfGachapons = this.UGuiHUD.GachaponViewCount();

        hasAPet = false;

        // Slots and equipped pubs pair by index, up to the shorter of the two lists. Empty ids are
        // skipped, and so are pubs whose level is below 1, with an error logged. Any valid pub
        // marks the scene as having a pet.
        for (int i = 0; i < numberOfGachapons && i < pubs.Length; i++)
        {
            if (pubs[i] == string.Empty)
            {
                continue;
            }

            int gachaponLevel = PlayerProfile.GetInstance().GetGachaponLevel(pubs[i]);

            if (gachaponLevel < 1)
            {
                Debug.LogError("You tryin' to load an invalid PUB called '" + pubs[i] + "'? This PUB is a Level " + gachaponLevel + ". Talk to Sam.");
                continue;
            }

            this.hasAPet = true;

            this.UGuiHUD.GetGachaponView(i).gameObject.SetActive(true);
            this.UGuiHUD.GetGachaponView(i).Initialize(new DCGachapon(pubs[i], PlayerProfile.GetInstance().GetGachaponLevel(pubs[i]), this));
        }

        // Without a pet the mana display is hidden; with one, mana starts at 0 and the fill is
        // refreshed.
        if (this.hasAPet == false)
        {
            this.UGuiHUD.HideManaDisplay();
        }
        else
        {
            this.Mana = 0;

            this.UGuiHUD.UpdateManaFillImage();
        }
    }

    private void OnLevelWasLoaded()
    {
        // Unity calls this after a scene loads. It hides the active transition screen when a
        // handler exists.
        if(BCTransitionHandler.Instance != null)
            BCTransitionHandler.Instance.HideActiveScreen();
    }

    protected override void Start()
    {
        // The end-of-level and roulette screens are created ahead of use.
        uGUIScreenManager.GetInstance().PreInstantiateScreen("WinScreen");
        uGUIScreenManager.GetInstance().PreInstantiateScreen("LoseScreen");
        uGUIScreenManager.GetInstance().PreInstantiateScreen("Pre-Roulette Screen");
        uGUIScreenManager.GetInstance().PreInstantiateScreen("RouletteScreen");

        // Standalone mode only sets up input; otherwise the selected level's data is set up.
        if (this.StandAlone)
        {
            DCInputManager.GetInstance().Init(this.MainCamera);
        }
        else
        {
            LevelData levelData = LevelDataManager.GetSelectedLevelData();
            this.LevelName = levelData.name;
            this.setupSelectedLevelData();
        }

        // Don't use lives on tutorial
        if (PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2)
        {
            // A heart is spent only once the last unlocked level is above 2.
            UserItemHandler.GetInstance().Controller.UseHeart();
        }
        this.boardSwitchAnim.SetupGameSceneBoard(this);
        this.collectibleHelper.SetupCollectibleHelper(this);

        // The helpers above get the scene before the flow starts, and the flow begins in
        // LoadBoard.
        this.diggyFlow.InitStates(this);
        this.diggyFlow.Start(DiggyCubesFlow.GameState.LoadBoard);

        if (this.StandAlone)
        {
            this.MainCamera.gameObject.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        Debug.Log("\"I'm going to be destroyed! And I'm happy!\", says the DiggyCubesGameScene.");
        // The singleton is cleared first, so no caller reaches a scene that is being torn down.
        _instance = null;

        // Shared loader data and the combination manager are emptied, the flow states are disposed
        // and the UI references are dropped. The input manager's object is destroyed, if there is
        // one, before the base cleanup runs.
        IngameDataLoader.GetInstance().ClearLoadedData();

        this.combinationManager.Clear();

        if (this.bombHelperTargets != null)
        {
            this.bombHelperTargets.ClearCluster();
            this.bombHelperTargets = null;
        }

        this.diggyFlow.DisposeStates();

        this.briefingUI = null;
        this.notEnoughGoldUI = null;
        this.noMoreMovesUI = null;
        this.uGuiHUD = null;
        this.uRoulette = null;
        this.combinationManager = null;
        this.boardSwitchAnim = null;
        this.gameHint = null;
        this.collectibleHelper = null;

        if (DCInputManager.GetInstance() != null)
        {
            UnityEngine.Object.Destroy(DCInputManager.GetInstance().gameObject);
        }

        base.OnDestroy();
    }

    protected override void setupCamera()
    {
        // Keeps the particle and tutorial cameras at the main camera's position after the base
        // camera setup.
        base.setupCamera();

        for (int i = 0; i < ParticleManager.Instance.ParticlesCameras.Count; ++i)
        {
            ParticleManager.Instance.ParticlesCameras[i].transform.position = this.MainCamera.transform.position;
        }

        this.tutorialCamera.transform.position = this.MainCamera.transform.position;
    }

    /// <summary>
    /// Gets the GameTile who's cube will be effected
    /// </summary>
    private GameTile<Transform> targetTile = null;
	public GameTile<Transform> TargetTile
	{
		get
		{
            // Computed once and cached until ResetTilesInteracted clears it. With no swap tile it
            // is the picked tile. With a swap tile, it is the swap tile only if that tile is part
            // of a combination; otherwise it is the picked tile. A null result is not cached, so
            // the next read tries again.
            if (targetTile == null)
            {
                if (tileToSwap == null)
                    targetTile = pickedGameTile;
                else
                {
                    Combination<Transform> combination = DCCombinationManagerProperty.GetCombinationOfTile(tileToSwap);
                    if (combination != null)
                        targetTile = tileToSwap;
                    else
                        targetTile = pickedGameTile;
                }
            }
            return targetTile;
		}
	}

    /// <summary>
    /// Gets the gametile who's eel cube will be effected.
    /// </summary>
	public GameTile<Transform> EelTile
	{
		get
		{
			// An eel on the swap tile wins over one on the picked tile. Returns null when neither
			// tile holds an eel.
			if( tileToSwap != null )
			{
				DCCube  toCube = GetCubeFromGameTile(this.tileToSwap, 1) as DCCube;
				
				if( toCube != null)
				{
					if( toCube.IsEel() == true )
						return this.tileToSwap;
				}
			}
			
			if( this.pickedGameTile != null )
			{
				DCCube  picked_upCube = GetCubeFromGameTile(this.pickedGameTile, 1) as DCCube;
				
				if( picked_upCube != null )
				{
					if( picked_upCube.IsEel() == true)
						return this.pickedGameTile;
				}
			}
			
			return null;
		}
	}

    /// <summary>
    /// Gets the picked game tile.
    /// </summary>
    public GameTile<Transform> PickedGameTile
    {
        get
        {
            return this.pickedGameTile;
        }
    }

    /// <summary>
    /// Sets the picked game tile
    /// </summary>
    public void SetPickedTile(int x, int y)
    {
        // The board indexer takes (x, y) as (column, row).
        this.pickedGameTile = this.gameBoard[x, y];
    }

    public void ResetPickedTile()
    {
        this.pickedGameTile = null;
    }

    public GameTile<UnityEngine.Transform> LastSwappedCubes
    {
        get
        {
            // Only the first tile of the last swap is exposed. ResetSwapTiles clears that slot
            // only.
            return this.lastSwappedCubes[0];
        }
    }

    /// <summary>
    /// Reset swap variables for cancelling touches and tutorials
    /// </summary>
    public void ResetSwapTiles()
    {
        this.lastSwappedCubes[0] = null;
    }

    public void ResetTileToSwap()
    {
        // Bypasses the state check in the TileToSwap setter.
        this.tileToSwap = null;
    }

    private GameTile<UnityEngine.Transform> tileToSwap;

    /// <summary>
    /// Gets or sets the tile to swap. Set by user drag.
    /// </summary>
    public GameTile<UnityEngine.Transform> TileToSwap
    {
        get
        {
            return this.tileToSwap;
        }
        set
        {
            // Assignments made outside the WaitForUserInput state are ignored.
            if (this.diggyFlow.CurrentState.Id == (int)DiggyCubesFlow.GameState.WaitForUserInput)
            {
                this.tileToSwap = value;
            }
        }
    }

    /// <summary>
    /// Does the selected cube hold a bomb.
    /// </summary>
    private bool IsPickedGameTileHoldingABomb()
    {
        // Holding a bomb means a non-normal cube status or an eel. A cube that isn't a DCCube
        // makes the cast throw; that is caught, logged unless logging is disabled, and treated as
        // false.
        try
        {
            if (this.PickedGameTile == null)
            {
                return false;
            }

            Cube cube = GameScene.GetCubeFromGameTile(this.PickedGameTile, 1);
            if (cube == null)
            {
                return false;
            }
            DCCube dcCube = (DCCube)cube;
            if (dcCube.CubeStatusProperty != CubeStatus.Normal || dcCube.IsEel() == true)
            {
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            if (DISABLE_LOGS == false)
                Debug.LogWarning("PickedGameTile doesn't have a cube.\n" + e.Message);

            return false;
        }
    }

    /// <summary>
    /// is the target tile holding a bomb.
    /// </summary>
    public bool IsTargetTileHoldingABomb()
    {
        // Checks the dragged tile when there is one, otherwise the picked tile.
        if (this.tileToSwap == null)
        {
            return IsPickedGameTileHoldingABomb();
        }
        else
        {
            return IsTileToSwapHoldingABomb();
        }
    }

    /// <summary>
    /// does the dragged cube hold a bomb
    /// </summary>
    private bool IsTileToSwapHoldingABomb()
    {
        // Same checks as IsPickedGameTileHoldingABomb, applied to the swap tile.
        try
        {
            if (this.tileToSwap == null)
            {
                return false;
            }

            Cube cube = GameScene.GetCubeFromGameTile(this.tileToSwap, 1);
            if (cube == null)
            {
                return false;
            }
            DCCube dcCube = (DCCube)cube;
            if (dcCube.CubeStatusProperty != CubeStatus.Normal || dcCube.IsEel() == true)
            {
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            if (DISABLE_LOGS == false)
                Debug.LogWarning("Tile to swap doesn't have a cube.\n" + e.Message);

            return false;
        }
    }
	
	public bool CheckIfCubesAreMoving()
	{
        return movingCubesCounter > 0;
	}

    /// <summary>
    /// Public access to protected DiggyCubesGameScene.swapCubes().
    /// </summary>
    public void SwapCubes(GameTile<Transform> tile1, GameTile<Transform> tile2)
    {
        this.swapCubes(tile1, tile2);
    }

    /// <summary>
    /// Swap two cubes.
    /// </summary>
    protected override void swapCubes(GameTile<Transform> gameTileA, GameTile<Transform> gameTileB)
    {
        // Both tiles are emptied before the tweens start, then refilled with each other's cube.
        // Both tweens use 0.2 with an ease-out curve.
        Tile oldTile = GameScene.GetTileFromObject(gameTileA.UserData);
        Tile newTile = GameScene.GetTileFromObject(gameTileB.UserData);

        Transform cubeObjectA = oldTile.GetObject(1);
        Transform cubeObjectB = newTile.GetObject(1);

        DCCube cubeA = DiggyCubesGameScene.GetDiggyCubesCubeFromObject(cubeObjectA);
        DCCube cubeB = DiggyCubesGameScene.GetDiggyCubesCubeFromObject(cubeObjectB);

        // Temporarily delete objects to prevent collision
        oldTile.SetObject(null, 1);
        newTile.SetObject(null, 1);

        // With integer coordinates, multiplying by uint.MaxValue wraps around in unchecked
        // arithmetic, and the cast then gives -Y: Y = 3 gives -3. That matches the local (x, -y)
        // layout of cells.
        Vector2 oldPos = new Vector2((int)gameTileA.X, (int)(gameTileA.Y * uint.MaxValue));
        Vector2 newPos = new Vector2((int)gameTileB.X, (int)(gameTileB.Y * uint.MaxValue));

        cubeA.AnimateTranslationTo(newPos.x, newPos.y, 0.2f, Holoville.HOTween.EaseType.EaseOutQuad, 0, delegate {}, null, null);
        // Cube B's target uses z 2.
        cubeB.AnimateTranslationTo(new Vector3((int)oldPos.x, (int)oldPos.y, 2), 0.2f, Holoville.HOTween.EaseType.EaseOutQuad);

        // Put the objects into their swapped tiles
        oldTile.SetObject(cubeObjectB, 1);
        newTile.SetObject(cubeObjectA, 1);

        // Both tiles of the swap are kept so later steps can find the last swap.
        this.lastSwappedCubes[0] = gameTileA;
        this.lastSwappedCubes[1] = gameTileB;
    }

    /// <summary>
    /// Public access to protected DiggyCubesGameScene.wallGrid
    /// </summary>
    public WallGrid<UnityEngine.Transform> DCWallGrid
    {
        get
        {
            return this.wallGrid;
        }
    }

    /// <summary>
    /// Public access to protected GameScene.updateCubesFall()
    /// </summary>
    public bool UpdateDCCubesFall(GameBoard<Transform>.MoveTileDelegate moveTile)
    {
        return this.updateCubesFall(moveTile);
    }

    /// <summary>
    /// Public access to GameScene.getStatIndex()
    /// </summary>
    public int GetStatIndex(Cube cube)
    {
        return base.getStatIndex(cube);
    }

    /// <summary>
    /// Public access to GameScene.getStatIndex()
    /// </summary>
    public int GetStatIndex(int cubeType)
    {
        return base.getStatIndex(cubeType);
    }

    /// <summary>
    /// Public access to GameScene.getStatIndex()
    /// </summary>
    public int GetStatIndex(Blocker blocker)
    {
        return base.getStatIndex(blocker);
    }

    /// <summary>
    /// Same layout as GetTileNameFromStatIndex: cube stats, obstacle stats, one extra slot, then
    /// the DCTile prefabs. A tile matches by its prefab name or by that name plus "(Clone)", the
    /// suffix Unity adds to instantiated objects. Returns -1 when no DCTile prefab matches.
    /// </summary>
    public int GetStatIndex(DCTile tile)
    {
        int startingIndex = cubePrefabs.Length + this.obstaclePrefabs.Length + 1;

        for (int i = 0, iTp = 0; i < this.tilePrefabs.Length; i++)
        {
            if (GetTileFromObject(this.tilePrefabs[i]) is DCTile)
            {
                if (this.tilePrefabs[i].name == tile.name || this.tilePrefabs[i].name + "(Clone)" == tile.name)
                {
                    return startingIndex + iTp;
                }
                ++iTp;
            }
        }

        return -1;
    }

    /// <summary>
    /// Gets the prefab index of cube of the given cube type.
    /// </summary>
    public int GetPrefabIndexOfCubeType(int pCubeType)
    {
        // Reverse of the cubeTypes mapping: the first prefab with the given type, or -1.
        for (int i = 0; i < cubePrefabs.Length; ++i)
        {
            if (cubePrefabs[i].gameObject.GetComponent<DCCube>().Type == pCubeType)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Calculates the remaining moves on the level.
    /// </summary>
    public int GetRemainingMoves()
    {
        // Rises when AddMoves or AddFiveMoves raise movesAvailable, and falls as the stats track
        // moves.
        int movesLeft = (this.levelData).movesAvailable - gameStats.MoveUsed;

        return movesLeft;
    }

    /// <summary>
    /// Counts the cubes of the given type remaining on the board.
    /// </summary>
    public int GetRemainingCubeType(int cubeIdx)
    {
        int rCubes = 0;
        foreach (GameTile<Transform> gTile in gameBoard.AllTilesByRow())
        {
            // Compares against the cube's type value, not against a prefab index.
            Cube cube = GetCubeFromGameTile(gTile, 1);
            if (cube != null && cube.Type == cubeIdx)
            {
                rCubes++;
            }
        }

        return rCubes;
    }

    public static DCBlocker GetBlockerFromGameTile(GameTile<UnityEngine.Transform> gameTile)
    {
        // The cube-based lookup runs first, then the tile-based one.
        DCBlocker blocker = GetBlockerFromCube(gameTile);

        if (blocker == null)
        {
            blocker = DiggyCubesGameScene.GetBlockerFromTile(gameTile);
        }

        return blocker;
    }

    /// <summary>
    /// Returns null when the cube layer is empty. A cage attached to the cube comes first. With
    /// onlyFromCube the search stops there; otherwise the DCBlocker on the cage layer is returned.
    /// The cage layer is only consulted when the cube layer holds a cube.
    /// </summary>
    public static DCBlocker GetBlockerFromCube(GameTile<UnityEngine.Transform> gameTile, bool onlyFromCube = false)
    {
        DCCube cube = (DCCube)DiggyCubesGameScene.GetCubeFromGameTile(gameTile, (int)DCLevel.CubeObjectLayer.Cube);
        if (cube == null)
        {
            return null;
        }

        if (cube.HasAttachedCage == true)
        {
            return cube.AttachedCage;
        }

        if(onlyFromCube == true)
        {
            return null;
        }

        DCBlocker blocker = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, (int)DCLevel.CubeObjectLayer.Cage) as DCBlocker;

        return blocker;
    }

    public static DCBlocker GetBlockerFromTile(GameTile<UnityEngine.Transform> gameTile)
    {
        return null;
    }

    /// <summary>
    /// True when neither an attached cage nor a cage-layer blocker is found.
    /// </summary>
    public bool CubeDoesNotHaveCage(GameTile<UnityEngine.Transform> gameTile)
    {
        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromCube(gameTile);
        if (blocker == null)
        {
            return true;
        }

        return false;
    }

    public bool TileDoesNotHaveCage(GameTile<UnityEngine.Transform> gameTile)
    {
        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromTile(gameTile);
        if (blocker == null)
        {
            return true;
        }

        return false;
    }

    public bool GameTileIsCaged(GameTile<UnityEngine.Transform> gameTile)
    {
        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
        if (blocker != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks whether the blocker on the tile, if any, can be part of a cluster.
    /// </summary>
    public bool CanBlockerBeInACluster(GameTile<UnityEngine.Transform> gameTile)
    {
        // With no blocker the tile can join a cluster; otherwise the blocker decides through
        // BreakableByCombine.
        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
        if (blocker == null)
        {
            return true;
        }

        return blocker.BreakableByCombine;
    }

    /// <summary>
    /// Breaks or despawns the blocker on the given tile.
    /// </summary>
    /// <returns>Returns score gained by destroying objects on the gametile.</returns>
    /// <param name="gameTile">Affected tile.</param>
    /// <param name="despawnBlocker">Does not take up blocker's destructible durability.</param>
    public int UpdateBlocker(GameTile<UnityEngine.Transform> gameTile, bool despawnBlocker = false)
    {
        // A null tile scores 0.
        if(gameTile == null)
        {
            return 0;
        }

        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromTile(gameTile);
        int oldValue = -1;
        int newValue = -1;

        int retVal = 0;

        if (blocker == null)
        {
            // An attached cage is despawned through the cube when despawnBlocker is set, and
            // broken otherwise. Its score is returned in both cases.
            blocker = DiggyCubesGameScene.GetBlockerFromCube(gameTile, true);
            if (blocker != null)
            {
                retVal = blocker.Score;
                DCCube cube = (DCCube)GameScene.GetCubeFromGameTile(gameTile, 1);
                if (despawnBlocker == true)
                {
                    cube.DespawnAttachedCube();
                }
                else
                {
                    cube.BreakAttachedBlocker();
                }
                
            }
        }

        if (blocker == null)
        {
            // A cage-layer blocker: despawning kills it if it is still alive, removes it through
            // DespawnCube so its tweens stop, and plays its break particle. Breaking calls
            // Break(0) and returns that result in place of the score.
            blocker = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 0) as DCBlocker;
            if (blocker != null)
            {
                retVal = blocker.Score;
                if (despawnBlocker == true)
                {

                    Tile tile = GetTileFromObject(gameTile.UserData);
                    if (blocker.IsDestroyed == false)
                    {
                        blocker.Kill();
                    }
                    this.DespawnCube(blocker.transform, tile, 0);
                    if (blocker.BreakParticle != null)
                    {
                        ParticleManager.Instance.PlayParticle(blocker.BreakCageParticle, Mathf.FloorToInt(gameTile.UserData.localPosition.x), Mathf.FloorToInt(gameTile.UserData.localPosition.y), this.BoardYOffset, blocker.BreakParticle);
                    }
                }
                else
                {
                    int result = blocker.Break(0);
                    DCSoundManager.GetInstance().PlaySfx("NetRipped");
                    return result;
                }
            }
        }
        return retVal;

    }

    /// <summary>
    /// Checks whether any adjacent tile holds a cube that is not caged.
    /// </summary>
    private bool HasValidNeighbors(GameTile<UnityEngine.Transform> tile)
    {
        bool retVal = false;

        // Adjacent tiles come from the board. The first one with a cube and no blocker makes the
        // result true.
        foreach (GameTile<UnityEngine.Transform> iter in this.DCGameBoardProperty.AdjacentTiles((int)tile.X, (int)tile.Y))
        {
            Cube cube = GameScene.GetCubeFromGameTile(iter, 1);
            if (cube != null && DiggyCubesGameScene.GetBlockerFromGameTile(iter) == null)
            {
                retVal = true;
                break;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Enables or disables undoing a swap.
    /// </summary>
    public void CheatToggleUndoSwap(bool val)
    {
        this.enableUndoSwap = val;
    }

    /// <summary>
    /// Requests a board shuffle.
    /// </summary>
    public void CheatForceShuffle()
    {
        this.takeMeToShufflePleaseJM = true;
    }

    /// <summary>
    /// Uses up moves until only one move remains.
    /// </summary>
    public void CheatTakeMeDownToOne()
    {
        // Tracks remaining - 1 moves. Example: with 5 remaining, the loop runs for i = 4 down to
        // 1, four moves, leaving 1. With 1 or fewer left, the loop doesn't run.
        for (int i = this.GetRemainingMoves() - 1; i > 0; i--)
        {
            this.gameStats.TrackMove();
        }

        // The HUD value and the blinking display follow the new count.
        UIDataManager.Instance.ChangeValue("MoveConstraint", this.GetRemainingMoves().ToString());
        this.uGuiHUD.PlayBlinkingMoves(this.GetRemainingMoves());
    }

    public CubeStatus CheatCubeStatus
    {
        get
        {
            return this.cheatCubeStatus;
        }
    }

    /// <summary>
    /// Sets the status the next cube is converted to.
    /// </summary>
    public void CheatConvertNextCubeToBomb(CubeStatus status)
    {
        this.cheatCubeStatus = status;
    }

    public bool HasScoreObjectiveAchieved()
    {
        // Compares against scoreObjective, which LoadLevel fills with the bronze score.
        bool result = this.gameStats.Score >= this.DCLevelDataProperty.scoreObjective;

        return result;
    }

    public bool HasCubeCollectObjectivesAchieved()
    {
        // A level without cube goals passes this check.
        if (this.levelData.collectCubesObjectives == null)
        {
            return true;
        }

        return this.collectCubesObjectivesCleared();
    }

    public bool HasCollecObjectivesAchieved()
    {
        DCLevelData currentData = this.DCLevelDataProperty;

        // No tile goals passes. Otherwise every goal's collected count must reach its target.
        if (currentData.objectiveTileGoals.Count <= 0)
        {
            return true;
        }

        foreach (KeyValuePair<string, int> goal in currentData.objectiveTileGoals)
        {
            int target = goal.Value;
            int collected = this.DCGameStats.GetObjectiveStat(goal.Key);

            if (collected < target)
            {
                return false;
            }
        }

        return true;
    }

    public bool HasAchievedAllObjectives()
    {
        if (this.HasCubeCollectObjectivesAchieved() && this.HasCollecObjectivesAchieved())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the tiles and blockers on the board that still hold an objective of the level.
    /// </summary>
    public int GetRemainingObjectiveTiles()
    {
        // Goal keys are parsed as ObjectiveId names; a key that isn't one makes Enum.Parse throw.
        Dictionary<string, int> goals = this.DCLevelDataProperty.objectiveTileGoals;

        List<ObjectiveId> objectiveIds = new List<ObjectiveId>();
        foreach (KeyValuePair<string, int> goal in goals)
        {
            objectiveIds.Add((ObjectiveId)Enum.Parse(typeof(ObjectiveId), goal.Key));
        }

        int remaining = 0;
        // Counting per DCTile: if the tile's own objective is a goal, the tile counts while its
        // level is above 0. Otherwise its blocker counts when the blocker's objective is a goal
        // and its level is above 0. Tiles of other types never count.
        foreach (GameTile<Transform> gameTile in this.gameBoard.AllTilesByRow())
        {
            Tile tile = GameScene.GetTileFromObject(gameTile.UserData);

            if (tile is DCTile)
            {
                DCTile dcTile = tile as DCTile;

                if (!objectiveIds.Contains(dcTile.ObjectiveIdProperty))
                {
                    DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);

                    if (blocker != null)
                    {
                        if (!objectiveIds.Contains(blocker.ObjectiveIdProperty))
                        {
                            continue;
                        }

                        if (blocker && blocker.Level > 0)
                        {
                            remaining++;
                        }
                    }
                }
                else if (dcTile && dcTile.Level > 0)
                {
                    remaining++;
                }
            }
        }

        return remaining;
    }

    private void OnGUI()
    {
        if (this.diggyFlow != null)
        {
            this.diggyFlow.OnGUI();
        }
    }

    public bool IsLevelWon()
    {
        if (DiggyCubesGameScene.winFromCheats)
            return true;

        if (DiggyCubesGameScene.loseFromCheats)
            return false;

        // A no-valid-moves state means a loss even when the objectives are met; this is where the
        // check differs from IsEndOfGame.
        if (this.DCGameStats.NoValidMoves)
            return false;

        bool result = false;
        if (this.GetLevelObjectiveType == LevelObjectiveType.BeatScore)
        {
            result = this.HasScoreObjectiveAchieved();
        }
        else
        {
            result = this.HasAchievedAllObjectives();
        }

        return result;
    }

    public void ShowResults(bool gameWon)
    {
        this.boardSwitchAnim.CommenceBoardSwitch(true);
    }

    /// <summary>
    /// Restarts the level, or asks for more hearts when none are left.
    /// </summary>
    public void RetryLevel()
    {
        AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.LevelEndScreen;
        AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();

        DCPauseState.IS_DISPLAYED = false;

        // With no hearts left, the heart screen opens and is told to return to the lose screen.
        // With hearts, the loader scene restarts the level.
        if (UserItemHandler.GetInstance().Controller.Hearts <= 0)
        {
            uGetHeartScreen heartScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
            if (heartScreen != null)
            {
                heartScreen.IsInGame = true;
                heartScreen.SetScreenToOpen("LoseScreen");
            }

            uGUIScreenManager.GetInstance().AnimationSafeShow("GetMoreHearts");
        }
        else
        {
            SceneTransitionManager.ChangeScene("IngameLoader", false);
        }
    }

    /// <summary>
    /// Leaves the level for the map, or for the next tutorial level while still in the tutorial.
    /// </summary>
    public void GoToMap()
    {
        int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;

        ParticleManager.Instance.StopAllParticles();
        DCPauseState.IS_DISPLAYED = false;

        // A last unlocked level above 2 counts as a finished tutorial and leads to the map. Before
        // that, the selected level moves to the last unlocked one and the loader scene starts it.
        // The chapter-one cutscene plays on the transition when level 3 is the last unlocked and
        // the cutscene isn't finished.
        bool playCutscene = PlayerProfile.GetInstance().GetLastUnlockedLevel() == 3 && !PlayerProfile.GetInstance().IsCutsceneFinished("CutsceneChapter1");
        bool tutorialFinished = PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2;
        string sceneName = tutorialFinished ? "AdventureMap_BC2" : "IngameLoader";

        if (!tutorialFinished)
        {
            AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();

            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.GameScreen;
            AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
        }

        SceneTransitionManager.ChangeScene(sceneName, playCutscene);
    }

    public void ShowPauseMenu()
    {
        // Blocked while the cheats screen is shown and in the first two levels. Otherwise the
        // static flag tells the pause state to show.
        if (this.uGuiHUD.IsCheatsScreenDisplayed)
            return;

        if (PlayerProfile.GetInstance().GetLastUnlockedLevel() <= 2)
            return;

        DCPauseState.IS_DISPLAYED = true;
    }

    /// <summary>
    /// Returns the picked and swapped cubes to normal and clears the interaction tiles.
    /// </summary>
    public void ResetTilesInteracted()
    {
        // The picked and swap cubes animate back to normal, then both tiles and the cached
        // TargetTile are cleared.
        if (this.PickedGameTile != null)
        {
            DCCube pickedCube = GameScene.GetCubeFromGameTile(this.PickedGameTile, 1) as DCCube;
            if (pickedCube != null)
            {
                pickedCube.AnimateBackToNormal();
            }
        }

        if (this.TileToSwap != null)
        {
            DCCube swapCube = GameScene.GetCubeFromGameTile(this.TileToSwap, 1) as DCCube;
            if (swapCube != null)
            {
                swapCube.AnimateBackToNormal();
            }
        }

        this.ResetPickedTile();
        this.ResetTileToSwap();
        this.targetTile = null;
    }

    public void AddFiveMoves()
    {
        // Blinking stops once more than five moves remain.
        this.levelData.movesAvailable += 5;
        UIDataManager.Instance.ChangeValue("MoveConstraint", this.GetRemainingMoves().ToString());

        if (this.GetRemainingMoves() > 5)
        {
            this.uGuiHUD.StopBlinkingMoves();
        }
    }

    public void AddMoves(int movesToAdd)
    {
        this.levelData.movesAvailable += movesToAdd;
        UIDataManager.Instance.ChangeValue("MoveConstraint", this.GetRemainingMoves().ToString());
    }

    public int CombinationsCount
    {
        get { return this.combinationsCount; }
        set { this.combinationsCount = value; }
    }

    /// <summary>
    /// Checks and removes combinations.
    /// </summary>
    public void CheckAndRemoveCombinations()
    {
        this.checkForCombinations(this.RemoveMatchCallback);
    }

    /// <summary>
    /// Callback for when user adds three or more cubes of the same color to the same column or row.
    /// </summary>
    private void RemoveMatchCallback(GameTile<UnityEngine.Transform> startTile, int matchCount, int xDir,
                                     int yDir)
    {
        // Runs shorter than three are ignored. For a valid run, one random cell along the run is
        // replaced. Example: start (2, 5), xDir 1, yDir 0, matchCount 4 and index 3 give cell (5,
        // 5).
        if (matchCount < 3)
        {
            return;
        }

        this.combinationsCount++;

        int replacingTileIndex = UnityEngine.Random.Range(0, matchCount);
        int replacingTileX = (int)startTile.X + xDir * replacingTileIndex;
        int replacingTileY = (int)startTile.Y + yDir * replacingTileIndex;

        GameTile<UnityEngine.Transform> replacingTile = this.gameBoard[replacingTileX, replacingTileY];

        Tile tile = GameScene.GetTileFromObject(replacingTile.UserData);
        UnityEngine.Transform cubeObject = tile.GetObject(1);
        UnityEngine.Vector3 prevPosition = cubeObject.position;
        Cube cube = GameScene.GetCubeFromObject(cubeObject);
        cube.Kill();

        this.despawnCube(cubeObject, tile, 1);

        // With animateMove false, the new cube ends at its cell's (x, -y); only the z of
        // prevPosition is kept.
        this.spawnCube(
            this.cubePrefabs[this.getRandomCubeType()],
            replacingTile,
            prevPosition,
            false);
    }

    public bool EnableUndoSwap
    {
        get { return this.enableUndoSwap; }
    }

    private bool enableUndoSwap = true;

    public UnityEngine.Sprite GetIconForObjective(ObjectiveId objId)
    {
        // Tile prefabs are searched before obstacle prefabs. Returns null when no prefab carries
        // the objective.
        for (int i = 0; i < this.tilePrefabs.Length; i++)
        {
            UnityEngine.Transform tempPrefab = this.tilePrefabs[i];

            DCTile tempTile = tempPrefab.gameObject.GetComponent<DCTile>();
            if (tempTile != null && tempTile.ObjectiveIdProperty == objId)
            {
                return tempTile.IconSprite;
            }
        }

        for (int i = 0; i < this.obstaclePrefabs.Length; i++)
        {
            UnityEngine.Transform tempPrefab = this.obstaclePrefabs[i];

            if ((tempPrefab.gameObject.GetComponent  <DCBlocker>() as DCBlocker).ObjectiveIdProperty == objId)
            {
                return (tempPrefab.gameObject.GetComponent<DCBlocker>() as DCBlocker).IconSprite;
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the summed score bonus of the gachapons with a CUBE target type and a BRING_BONUS passive behavior. If no such gachapon, then return 0.
    /// </summary>
    /// <returns>The passive gachapon cube score bonus.</returns>
    public int GetPassiveGachaponCubeScoreBonus()
    {
        // Sums the action modifiers of gachapons that target cubes and have a bring-bonus passive.
        // Empty slots are skipped.
        int result = 0;

        for (int i = 0; i < this.uGuiHUD.GachaponViewCount(); i++)
        {
            if (this.uGuiHUD.GetGachaponView(i).Gachapon == null)
                continue;

            DCGachapon currentGachapon = this.uGuiHUD.GetGachaponView(i).Gachapon;
            if (currentGachapon.GetCurrentTargetType() == GachaponTargetType.CUBE && currentGachapon.PassiveBehavior == GachaponBehavior.BRING_BONUS)
            {
                result += currentGachapon.GetCurrentActionModifier();
            }
        }

        return result;
    }

    [Serializable]
    public enum LevelObjectiveType
    {
        /// <summary>
        /// Chosen for each level by DetermineLevelObjectiveType.
        /// </summary>
        CollectTarget,
        CollectCube,
        BeatScore,
        CollectLitter,
        Rescue
    };

    /// <summary>
    /// Level data extended with tile goals, extra score tiers, mode flags, per-cell bomb and
    /// whirlpool data, and bomb-type switches, all filled in by LoadLevel and LoadNextBoard.
    /// </summary>
    public class DCLevelData : BasicLevelData
    {
        /// <summary>
        /// Determines the tile specific goals of the current level
        /// </summary>
        public Dictionary<string, int> objectiveTileGoals;
        public int scoreSilver;
        public int scoreGold;

		/// <summary>
		/// Mode flags. When a cube goal is present, rescue takes precedence over litter.
		/// </summary>
		public bool rescue;
		public bool isLitter;
		
        /// <summary>
        /// Flags for which bomb types are enabled in this level.
        /// </summary>
        public bool isChargedBombEnabled;
        public bool isBombEnabled;
        public bool isSwapEnabled;
        /// <summary>
        /// Indexed [row][column], as copied in LoadNextBoard.
        /// </summary>
        public string[][] boardBombsData;
        public bool[][] whirlpoolData;

        // New Bomb Tiers
        public bool isLineBombEnabled;
        public bool isAreaBombEnabled;
        public bool isColorBombEnabled;
        public bool isCrossBombEnabled;
        public bool isTripleLineBombEnabled;
        public bool isDoubleAreaBombEnabled;
        public bool isColoredLineBombEnabled;
        public bool isColoredAreaBombEnabled;
        public bool isSuperBombEnabled;
    }
	

    #region Archived Functions2
    /// <summary>
    /// Wrapper written by writeLevelData and read back in updateLevelDataFromBoardData.
    /// </summary>
    private class SaveData
    {
        public BasicLevelData levelData;
    }

    /// <summary>
    /// Receives (column, row).
    /// </summary>
    private delegate void BoardIterateCallback(int x, int y);
    #endregion
}
