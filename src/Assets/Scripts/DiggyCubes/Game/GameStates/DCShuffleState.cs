using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shuffles the free cubes of a board that has no valid move left; when shuffling finds no valid move after
/// MAX_SHUFFLES tries, the level ends with no valid moves.
/// </summary>
public class DCShuffleState : DCBaseState
{
    public const int MAX_SHUFFLES = 10;
    public const float SHUFFLE_SPEED = 0.5f;

    private int shuffleCount;
    private Dictionary<GameTile<Transform>, Transform> shuffledCubes = new Dictionary<GameTile<Transform>, Transform>();

    public DCShuffleState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        gameScene.ResetTilesInteracted();
        this.shuffleCount = 0;
        this.Shuffle();
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.CheckIfCubesAreMoving())
        {
            return GetGameFlow().CurrentState;
        }

        gameScene.FindValidMoves();
        if (!gameScene.HasValidMoves)
        {
            if (this.shuffleCount >= MAX_SHUFFLES)
            {
                gameScene.DCGameStats.ReachedMaxShuffle();
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.NoValidMoves);
            }

            this.Shuffle();
            return GetGameFlow().CurrentState;
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
    }

    private void Shuffle()
    {
        this.shuffleCount++;
        this.shuffledCubes.Clear();

        List<GameTile<Transform>> tiles = new List<GameTile<Transform>>();
        foreach (GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
        {
            tiles.Add(gameTile);
        }

        gameScene.DCGameBoardProperty.ShuffleBoardTargets(this.HasShufflableCube, this.ShuffleTile, tiles);

        foreach (KeyValuePair<GameTile<Transform>, Transform> entry in this.shuffledCubes)
        {
            GameTile<Transform> target = entry.Key;
            GameScene.GetTileFromObject(target.UserData).SetObject(entry.Value, (int)DCLevel.CubeObjectLayer.Cube);

            DCCube cube = DiggyCubesGameScene.GetDiggyCubesCubeFromObject(entry.Value);
            cube.AnimateTranslationTo(target.X, -(int)target.Y, SHUFFLE_SPEED, Holoville.HOTween.EaseType.EaseInOutQuad, 0, null, null, null);
        }

        this.shuffledCubes.Clear();
    }

    private bool HasShufflableCube(GameTile<Transform> gameTile)
    {
        if (!gameScene.IsTileNormal(gameTile) || gameScene.GameTileIsCaged(gameTile))
        {
            return false;
        }

        DCCube cube = GameScene.GetCubeFromGameTile(gameTile) as DCCube;

        return cube != null && !cube.IsAnItem;
    }

    // Takes the tile's cube off and keeps it for the tile it is shuffled to.
    private void ShuffleTile(GameTile<Transform> gameTile)
    {
        Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
        Transform cubeObject = tile.GetObject((int)DCLevel.CubeObjectLayer.Cube);
        tile.SetObject(null, (int)DCLevel.CubeObjectLayer.Cube);

        GameTile<Transform> target = gameScene.DCGameBoardProperty[(int)gameTile.TargetX, (int)gameTile.TargetY];
        this.shuffledCubes[target] = cubeObject;
    }

    public override void Dispose()
    {
        this.shuffledCubes.Clear();
        base.Dispose();
    }
}
