/*
 * Turns the moves left over into line bombs. On entry, every normal, uncaged cube with normal
 * status is gathered as a candidate. Every 0.3 seconds OnUpdate picks a random candidate, spends a
 * move and fires a HUD projectile at it, up to five per entry. When a projectile lands, its
 * callback scores 1500 and makes the cube a horizontal or vertical line bomb. Once none are in
 * flight and the cap is reached, moves run out or candidates are exhausted, the flow moves to
 * DetermineRemovables or TriggerBombs.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCConvertMovesState : DCBaseState {
    private const float CHANGE_BOMB_TIME = 3;
    /// <summary>
    /// Filled on entry; each pick removes its pair, so no cube is converted twice in one entry.
    /// </summary>
    private List<GameTileCubePair> convertibleCubes;

    private float CHANGE_BOMB_DELAY { get { return 0.3f; } }
    private float convertTimer;
    /// <summary>
    /// Counts launched projectiles, capped at 5; delayedConversionCount counts landed ones and
    /// convertCount those still in flight.
    /// </summary>
    private int convertedSinceEnter;
    private int delayedConversionCount;
    private int convertCount;

    public DCConvertMovesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) 
        : base(flow, scene, stateId) {
    }

    public override void OnEnter(GameFlow.State fromState) {
        base.OnEnter(fromState);

        gameScene.UGuiHUD.StopBlinkingMoves();
        convertCount = convertedSinceEnter = 0;
        delayedConversionCount = 0;
        convertTimer = 0;

        GetAllAvailableCubes();
    }

    public override GameFlow.State OnUpdate() {
        // All five are launched but some are still in flight, so wait.
        if (convertedSinceEnter == 5 && delayedConversionCount < convertedSinceEnter) {
            return GetGameFlow().CurrentState;
        }
        bool eelsAndBombPresent = gameScene.GetCubesWithBombsAndEels() != null;
        
        // Leaves only when no projectile is in flight. When this holds, one of the branches below
        // returns, because with moves left the cap or an empty list must be the cause.
        if (convertCount <= 0 && (delayedConversionCount == 5 || gameScene.GetRemainingMoves() <= 0 || convertibleCubes.Count == 0)) {
            // With no moves and no bombs or eels left, the state waits for the HUD star animation
            // before going to DetermineRemovables.
            if (gameScene.GetRemainingMoves() <= 0 && !eelsAndBombPresent) {
                if (gameScene.UGuiHUD.IsStarUpAnimating) {
                    return GetGameFlow().CurrentState;
                } else {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
                }
            } else if (gameScene.GetRemainingMoves() <= 0 && eelsAndBombPresent
                        || (convertibleCubes.Count <= 0 || delayedConversionCount == 5) ) {
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
            }
        }

        convertTimer += Time.deltaTime;
        // With the 0.3 s delay, five launches take about 1.5 s, and each spends its move at
        // launch.
        if (convertedSinceEnter < 5 && convertTimer >= CHANGE_BOMB_DELAY && gameScene.GetRemainingMoves() > 0 && convertibleCubes.Count > 0) {
            convertedSinceEnter++;
            convertTimer = 0;

            int rand = UnityEngine.Random.Range(0, convertibleCubes.Count);
            GameTile<Transform> tile = convertibleCubes[rand].GameTileValue;
            DCCube cube = convertibleCubes[rand].DCCubeValue;

            convertibleCubes.RemoveAt(rand);
            gameScene.DCGameStats.TrackMove();
            // Read now, so the HUD move count changes when this projectile lands rather than when
            // it is fired.
            int currentMove = gameScene.GetRemainingMoves();

            
            float projectileSpeed = 1f;

            // live addition, let's convert the WORLD pos to uGUI pos
            Vector3 cubePos = gameScene.MainCamera.WorldToScreenPoint(tile.UserData.position);
            Vector3 uguiCubePos = gameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(cubePos);
            // Z is zeroed so the target lies at depth 0 in the uGUI camera's world space.
            uguiCubePos.z = 0;


            convertCount++;
            gameScene.UGuiHUD.ShootMovesProjectile(uguiCubePos, projectileSpeed, delegate() {
                // Integer Range(0, 2) yields 0 or 1, which picks horizontal or vertical.
                ConvertMoveToBonus(cube, UnityEngine.Random.Range(0, 2), currentMove);
            });
        }

        return GetGameFlow().CurrentState;
    }

    public override void Dispose() {
        if (convertibleCubes != null) {
            convertibleCubes.Clear();
            convertibleCubes = null;
        }

        base.Dispose();
    }

    private void GetAllAvailableCubes() {
        convertibleCubes = new List<GameTileCubePair>();

        foreach (GameTile<Transform> gt in gameScene.DCGameBoardProperty.AllTilesByRow()) {
            if (gameScene.IsTileNormal(gt) && gameScene.CubeDoesNotHaveCage(gt)) {
                DCCube cube = GameScene.GetCubeFromGameTile(gt) as DCCube;
                if (cube != null && cube.CubeStatusProperty == CubeStatus.Normal) {
                    convertibleCubes.Add(new GameTileCubePair(gt, cube));
                }
            }
        }
    }

    /// <summary>
    /// Projectile landing callback. It scores 1500, shows the move count captured at launch, and
    /// marks one conversion done with one fewer in flight. It then makes the cube a line bomb with
    /// animation, sound and particles.
    /// </summary>
    private void ConvertMoveToBonus(DCCube dcCube, int dir, int moveFromDelay) {
        gameScene.DCGameStats.TrackScore(1500);
        gameScene.UGuiHUD.AnimateScore(dcCube.transform.position, 1500.ToString());
        UIDataManager.Instance.ChangeValue("MoveConstraint", "" + moveFromDelay);
        
        gameScene.UGuiHUD.UpdateScore(gameScene.DCGameStats.Score);
        delayedConversionCount++;
        convertCount--;

        if (dir == 0) {
            dcCube.SetCubeStatus(CubeStatus.BombLineHorizontal);
        } else {
            dcCube.SetCubeStatus(CubeStatus.BombLineVertical);
        }

        dcCube.AnimateGrowBigAndShrink();
        DCSoundManager.GetInstance().PlaySfx("CubeBomb_FallandBump");
        ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.BombSpawn, (int)dcCube.transform.localPosition.x,
            (int)dcCube.transform.localPosition.y, gameScene.BoardYOffset, null);
    }
}

/// <summary>
/// Keeps a tile together with the cube it held at entry, so a picked entry still gives both after
/// it is removed from the list.
/// </summary>
public class GameTileCubePair {
    GameTile<Transform> gameTile;
    DCCube dcCube;

    public GameTileCubePair(GameTile<Transform> g, DCCube c) {
        gameTile = g;
        dcCube = c;
    }

    public GameTile<Transform> GameTileValue { get { return gameTile; } }
    public DCCube DCCubeValue { get { return dcCube; } }
}
