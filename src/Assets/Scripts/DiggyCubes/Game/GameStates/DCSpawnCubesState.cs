using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Lets the cubes fall into the holes below them, drops new cubes, picked by the level's drop chances, into the
/// holes left at the top of each column, and waits for them to land.
/// </summary>
public class DCSpawnCubesState : DCBaseState
{
    /// <summary>
    /// Height above the board from which the first new cube of a column drops.
    /// </summary>
    public const float DROP_HEIGHT = 1f;

    public const float FALL_SPEED = 0.3f;

    public DCSpawnCubesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    /// <summary>
    /// The local height a new cube drops from: the given row of new cubes stacked above the board.
    /// </summary>
    public static float GetDropHeightForRow(int row)
    {
        return DROP_HEIGHT + row;
    }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        while (gameScene.UpdateDCCubesFall(this.MoveCube))
        {
        }

        this.SpawnNewCubes();
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.CheckIfCubesAreMoving())
        {
            return GetGameFlow().CurrentState;
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
    }

    private void MoveCube(GameTile<Transform> fromTile, GameTile<Transform> toTile)
    {
        Tile from = GameScene.GetTileFromObject(fromTile.UserData);
        Tile to = GameScene.GetTileFromObject(toTile.UserData);

        Transform cubeObject = from.GetObject((int)DCLevel.CubeObjectLayer.Cube);
        from.SetObject(null, (int)DCLevel.CubeObjectLayer.Cube);
        to.SetObject(cubeObject, (int)DCLevel.CubeObjectLayer.Cube);

        DCCube cube = DiggyCubesGameScene.GetDiggyCubesCubeFromObject(cubeObject);
        if (cube != null)
        {
            List<Tweener> tweeners = HOTween.GetTweenersByTarget(cube.transform, true);
            tweeners.ForEach((tweener) => { HOTween.Kill(tweener); });
            cube.AnimateTranslationTo(toTile.X, -(int)toTile.Y, FALL_SPEED, EaseType.EaseOutQuad, 0, null, null, null);
        }
        else
        {
            cubeObject.localPosition = new Vector3(toTile.X, -(int)toTile.Y, cubeObject.localPosition.z);
        }
    }

    /// <summary>
    /// Fills, column by column, the empty tiles that no cube can fall into from above.
    /// </summary>
    private void SpawnNewCubes()
    {
        for (int x = 0; x < gameScene.BoardWidth; x++)
        {
            List<GameTile<Transform>> holes = new List<GameTile<Transform>>();

            for (int y = 0; y < gameScene.BoardHeight; y++)
            {
                GameTile<Transform> gameTile = gameScene.DCGameBoardProperty[x, y];
                if (!gameScene.IsTileNormal(gameTile))
                {
                    if (GameScene.GetTileFromObject(gameTile.UserData).IsBlocked)
                    {
                        break;
                    }
                    continue;
                }

                if (GameScene.GetCubeFromGameTile(gameTile) != null)
                {
                    break;
                }

                holes.Add(gameTile);
            }

            for (int i = holes.Count - 1, row = 0; i >= 0; i--, row++)
            {
                GameTile<Transform> hole = holes[i];
                int cubeType = Mathf.Clamp(gameScene.GetRandomCubeType(false), 0, gameScene.cubePrefabs.Length - 1);
                Vector3 spawnPos = new Vector3(hole.X, GetDropHeightForRow(row), 1f);

                gameScene.spawnCube(gameScene.cubePrefabs[cubeType], hole, spawnPos, true, DiggyCubesGameScene.NEW_CUBE_SPAWN_SPEED + FALL_SPEED * (holes.Count - i), 0f);
            }
        }
    }
}
