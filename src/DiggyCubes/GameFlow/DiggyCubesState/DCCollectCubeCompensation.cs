/*
 * Spends the moves left over as a compensation bonus. While moves remain, OnUpdate starts a
 * coroutine every 0.25 seconds. Each coroutine picks a random unchosen cube with no blocker,
 * spends one move on it and fires a HUD projectile, then awards 1500 points after about 1.25
 * seconds. collectedSinceEnter counts started coroutines and delayedCollection counts finished
 * ones, with at most five started per entry. The state moves to DetermineRemovables when five have
 * finished, when moves reach zero, or when no free cube is left and every started coroutine has
 * finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DCCollectCubeCompensation : DCBaseState {
    private const float delayPerConversion = 0.25f;
    /// <summary>
    /// Tiles already picked since OnEnter, so no cube is taken twice. It is null before the first
    /// entry, and OnUpdate then just stays in the current state.
    /// </summary>
    private List<GameTile<Transform>> cubesToCollect;

    private int collectedSinceEnter;
    private int delayedCollection;
    private float timer;
    private bool noCubeLeft;

    public DCCollectCubeCompensation(DiggyCubesFlow flow, DiggyCubesGameScene gameScene, DiggyCubesFlow.GameState state) 
        : base(flow, gameScene, state) {
    }

    public List<GameTile<Transform>> CubesToCollect { get { return cubesToCollect; } }

    public override void OnEnter(GameFlow.State fromState) {
        base.OnEnter(fromState);

        collectedSinceEnter = delayedCollection = 0;
        timer = 0;
        noCubeLeft = false;

        cubesToCollect = new List<GameTile<Transform>>();
    }

    public override GameFlow.State OnUpdate() {
        if (cubesToCollect == null ||
            (collectedSinceEnter == 5 && delayedCollection < collectedSinceEnter)) {
            return GetGameFlow().CurrentState;
        }

        if (gameScene.GetRemainingMoves() == 0 || delayedCollection == 5 || (noCubeLeft && delayedCollection == collectedSinceEnter)) {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);

        } else if (!noCubeLeft && collectedSinceEnter < 5 && gameScene.GetRemainingMoves() > 0) {
            timer += Time.deltaTime;

            // With the 0.25 s delay at 60 fps the threshold is reached about every 15 frames, so
            // five coroutines start over roughly 1.25 s.
            if (timer >= DCCollectCubeCompensation.delayPerConversion) {
                timer = 0;
                gameScene.StartCoroutine(DelayCubeCollection());
            }
        }

        return GetGameFlow().CurrentState;
    }

    System.Collections.IEnumerator DelayCubeCollection() {
        bool hasFreeCube = false;
        // This scan runs before the random search so that the loop below has at least one
        // candidate. The coroutine body up to its first yield runs inside StartCoroutine, so a
        // tile added below is already in cubesToCollect when the next coroutine scans.
        foreach (GameTile<Transform> tile in gameScene.DCGameBoardProperty.AllTilesByRow()) {
            if (!cubesToCollect.Contains(tile) && (GameScene.GetCubeFromGameTile(tile) as DCCube) != null && DiggyCubesGameScene.GetBlockerFromGameTile(tile) == null) {
                hasFreeCube = true;
                break;
            }
        }

        if (!hasFreeCube) {
            noCubeLeft = true;
            yield break;
        }

        GameTile<Transform> randomTile = null;
        // Draws random tiles until one holds a DCCube with no blocker and is not already in
        // cubesToCollect.
        while (randomTile == null) {
            randomTile = gameScene.DCGameBoardProperty.GetRandomTile();

            if (randomTile != null) {
                if (cubesToCollect.Contains(randomTile)) {
                    randomTile = null;

                } else {
                    DCCube cube = GameScene.GetCubeFromGameTile(randomTile) as DCCube;
                    if (cube == null) {
                        randomTile = null;

                    } else if (DiggyCubesGameScene.GetBlockerFromGameTile(randomTile) != null) {
                        randomTile = null;
                    }
                }
            }
        }

        collectedSinceEnter++;
        cubesToCollect.Add(randomTile);

        Vector3 cubePos = gameScene.MainCamera.WorldToScreenPoint(randomTile.UserData.position);
        Vector3 uguiCubePos = gameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(cubePos);
        gameScene.UGuiHUD.ShootMovesProjectile(uguiCubePos, 1, null);
        gameScene.DCGameStats.TrackMove();
        // Read right after the move is spent and shown only when this cube's score lands, a second
        // later.
        int currentMove = gameScene.GetRemainingMoves();

        yield return new WaitForSeconds(1f);
        ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.BombSpawn, (int)randomTile.UserData.localPosition.x,
            (int)randomTile.UserData.localPosition.y, gameScene.BoardYOffset, null);

        gameScene.DCGameStats.TrackScore(1500);
        gameScene.UGuiHUD.AnimateScore(randomTile.UserData.position, 1500.ToString());

        UIDataManager.Instance.ChangeValue("MoveConstraint", "" + currentMove);

        yield return new WaitForSeconds(delayPerConversion);
        // Incremented only after the final wait; OnUpdate checks this count before leaving.
        delayedCollection++;
    }
}
