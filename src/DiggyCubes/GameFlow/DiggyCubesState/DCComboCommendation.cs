/*
 * Runs after a turn resolves. It plays a combo commendation sized by the scene's combo count and
 * may spread one multiplying blocker to a neighbouring cube, then picks the next state. OnEnter
 * starts the animations and sets flags that the commendation callbacks and the spread tween later
 * clear. OnUpdate holds the current state until those flags are clear. It then returns to
 * DetermineRemovables during moves compensation, goes to Briefing for tutorial cases, or otherwise
 * goes to WaitForUserInput. The combo count and the board-loading flag are reset on every entry.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using UnityEngine;

public class DCComboCommendation : DCBaseState {
    /// <summary>
    /// Both are fetched from the flow once and then kept. determineState reports whether moves
    /// compensation is running; in that case no commendation plays and OnUpdate routes back to
    /// DetermineRemovables.
    /// </summary>
    private DCWaitForInputState inputState;
    private DCDetermineRemovables determineState;

    /// <summary>
    /// Cleared by the commendation's third callback. OnUpdate waits on it before returning to
    /// compensation or before the tutorial briefing.
    /// </summary>
    private bool isReallyAnimating;
    /// <summary>
    /// Cleared by the commendation's second callback; OnUpdate holds the state until then.
    /// </summary>
    private bool isAnimating;

    /// <summary>
    /// Set to 1 while a spread blocker's grow tween runs and reset to 0 when it completes; OnUpdate
    /// waits while it is positive.
    /// </summary>
    private int multiplyingTileCount;

    public DCComboCommendation(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) 
        : base(flow, scene, stateId) {
    }

    public override void OnEnter(GameFlow.State fromState) {
        base.OnEnter(fromState);

        if (determineState == null) {
            determineState = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;
        }

        isAnimating = isReallyAnimating = false;
        CommendationManager.CommendationType commend = CommendationManager.CommendationType.TerrifishCombo;
        // PLAY commendation here
        if (gameScene.comboCounter >= 3 && gameScene.comboCounter <= 4) {

            // A count of 3 or 4 gives the smaller commendation, 5 or more the larger, and below 3
            // nothing plays. On pearl-rewarding levels a pearl is credited even when the animation
            // is skipped during compensation.
            if (DiggyCubesGameScene.Instance.DoesLevelRewardCombosWithPearls) {
                commend = CommendationManager.CommendationType.TerrifishComboWithPearl;
                DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromCombos += 1;
            } else {
                commend = CommendationManager.CommendationType.TerrifishCombo;
            }

            // Skipped during moves compensation, so both flags stay false and OnUpdate is not held
            // by them.
            if (determineState != null && !determineState.IsDoingMovesCompensation) {
                isAnimating = isReallyAnimating = true;
                gameScene.CommendationMngr.PlayCommendation(commend, 
                    delegate {
                    },
                    delegate {
                        isAnimating = false;
                    },
                    delegate {
                        isReallyAnimating = false;
                    }
                );
            }
        } else if (gameScene.comboCounter >= 5) {

            if (DiggyCubesGameScene.Instance.DoesLevelRewardCombosWithPearls) {
                commend = CommendationManager.CommendationType.FintasticComboWithPearl;
                DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromCombos += 1;
            } else {
                commend = CommendationManager.CommendationType.FintasticCombo;
            }

            if (determineState != null && !determineState.IsDoingMovesCompensation) {
                isAnimating = isReallyAnimating = true;
                gameScene.CommendationMngr.PlayCommendation(commend,
                    delegate {
                    }, delegate {
                        isAnimating = false;
                    }, delegate {
                        isReallyAnimating = false;
                    }
                );
            }
        }

        DCLoadBoardState loadBoardState = (DCLoadBoardState)GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.LoadBoard);
        
        if (inputState == null) {
            inputState = (DCWaitForInputState)GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.WaitForUserInput);
        }

        // The blocker only spreads when this state is not entered from board loading. The flag is
        // then consumed and the combo count reset for the next turn.
        if (!loadBoardState.isFromInitialization) {
            CheckForMultiplyingTile();
        }

        loadBoardState.isFromInitialization = false;
        gameScene.comboCounter = 0;
    }

    public override GameFlow.State OnUpdate() {
        if (isAnimating || multiplyingTileCount > 0) {
            return GetGameFlow().CurrentState;
        }

        if (determineState != null && determineState.IsDoingMovesCompensation) {
            if (isReallyAnimating) {
                return GetGameFlow().CurrentState;
            }

            return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);

        } else if (inputState != null) {
            // True when the selected level has no tutorial. Otherwise it is true when the scene's
            // fail condition holds or the level's tutorial is already marked complete.
            bool hasTutorialFailed = TutorialPool.Instance.GetLevelTutorial(PlayerProfile.GetInstance().SelectedLevel.ToString()) == null;

            if (!hasTutorialFailed) {
                hasTutorialFailed = DiggyCubesGameScene.Instance.TutorialFailedCondition || 
                                    PlayerProfile.GetInstance().IsTutorialComplete("Level_" + PlayerProfile.GetInstance().SelectedLevel);
            }

            bool showTutorial = !TutorialSystem.Instance.HasActiveTutorial && inputState.HasTutorial;
            // A pending tutorial waits for the full commendation before going to Briefing. The
            // failed case goes to Briefing at once, and any other case falls through to
            // WaitForUserInput.
            if (showTutorial && !hasTutorialFailed) {
                if (isReallyAnimating) {
                    return GetGameFlow().CurrentState; // Will be triggering tutorial on the very next state
                } else {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.Briefing);
                }
            } else if (hasTutorialFailed) {
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.Briefing);
            }
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
    }

    /// <summary>
    /// Spreads at most one multiplying blocker per call and returns whether it did. Nothing happens
    /// when a multiplying blocker broke this turn, when the scene has none, or when a spread is
    /// still animating. The broken flag is cleared in both outcomes, so it affects only one turn.
    /// </summary>
    private bool CheckForMultiplyingTile() {
        if (DCBlocker.isAMultiplyingBlockerBroken 
            || !gameScene.HasMultiplyingBlocker() || multiplyingTileCount > 0) {
            DCBlocker.isAMultiplyingBlockerBroken = false;
            return false;
        }

        DCBlocker.isAMultiplyingBlockerBroken = false;
        List<GameTile<Transform>> multiplyTileList = new List<GameTile<Transform>>();
        foreach (GameTile<Transform> gt in gameScene.DCGameBoardProperty.AllTilesByRow()) {
            DCBlocker b = DiggyCubesGameScene.GetBlockerFromGameTile(gt);
            if (b != null && b.IsMultiplying) {
                multiplyTileList.Add(gt);
            }
        }

        if (multiplyTileList.Count == 0) {
            return false;
        }

        while (multiplyTileList.Count > 0) {
            // Sources are tried in random order without repeats. Integer Range excludes the upper
            // bound, so with three tiles i is 0, 1 or 2.
            int i = Random.Range(0, multiplyTileList.Count);
            GameTile<Transform> fromTile = multiplyTileList[i];
            multiplyTileList.RemoveAt(i);

            DCBlocker fromBlocker = DiggyCubesGameScene.GetBlockerFromGameTile(fromTile);
            if (fromBlocker == null || fromBlocker.blockerPrefab == null) {
                continue;
            }

            // list of tiles that can accommodate the new multiplying blocker
            List<GameTile<Transform>> availableTiles = new List<GameTile<Transform>>();

            // A target must be a normal tile with no blocker, holding a cube that is not an item.
            // A source with no such neighbour is skipped.
            foreach (GameTile<Transform> newTile in gameScene.DCGameBoardProperty.AdjacentTiles((int)fromTile.X, (int)fromTile.Y)) {
                Cube adjToMove = GameScene.GetCubeFromGameTile(newTile);

                if (gameScene.IsTileNormal(newTile) && DiggyCubesGameScene.GetBlockerFromGameTile(newTile) == null
                    && adjToMove != null && !((DCCube)adjToMove).IsAnItem) {
                    availableTiles.Add(newTile);
                }
            }

            if (availableTiles.Count == 0) {
                continue;
            }

            GameTile<Transform> availableTile = availableTiles[Random.Range(0, availableTiles.Count)];
            // Set before spawning so that OnUpdate holds the state until the tween's OnComplete
            // resets it to 0.
            multiplyingTileCount = 1;

            Transform go = gameScene.spawnCage(fromBlocker.blockerPrefab,
                availableTile, new Vector3((float)fromTile.X, (float)fromTile.Y, 0));
            // Starts at zero scale so the tween below grows it to full size over one second.
            go.localScale = Vector3.zero;

            // no need to remove this in list because the hash tile will only be updated after scene destruction/restart
            // or after the multiplying tile animation is finished
            gameScene.MultiplyingBlockers.AddObstacle(availableTile);

            DCBlocker dupeBlocker = go.GetComponent<DCBlocker>();
            dupeBlocker.blockerPrefab = fromBlocker.blockerPrefab;

            // Records the new blocker against its objective with a delta of -1, then refreshes the
            // HUD objectives.
            gameScene.DCGameStats.TrackTileObjectives(dupeBlocker.ObjectiveIdProperty.ToString(), -1);
            gameScene.UGuiHUD.UpdateObjectives();
            DCSoundManager.GetInstance().PlaySfx("SlimeSpread");

            // animate the blocker here
            HOTween.To(go, 1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)
                .OnComplete(delegate () {
                    multiplyingTileCount = 0;
                    dupeBlocker.ThrobMe(2);
                    dupeBlocker = null;
                }));
            // Returns after the first successful spread, leaving the remaining sources untried.
            return true;
        }

        return false;
    }
}
