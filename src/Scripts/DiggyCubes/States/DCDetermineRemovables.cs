/*
 * Works out, after a swap or other board event, which tiles are cleared and which bombs go off,
 * then chooses the next game-flow state. OnEnter resets the per-pass counters and, when an eel
 * tile exists, picks the cube color that color effects will target. It then runs
 * DetermineAllRemovables, which builds a starting cluster from the previous state: gacha targets,
 * compensation cubes, board matches, or a single bomb tile from a swap combo. From that cluster it
 * spreads bomb chain reactions breadth-first into the affected sets. OnUpdate reads the resulting
 * hasRemovables flag: with removables it spends the move and goes to BoardAnimation, otherwise it
 * routes to end-game, roulette, board switch, undo swap or combo commendation. The cluster,
 * radius, affected sets and scores are exposed through properties for later states to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCDetermineRemovables : DCBaseState
{
		/// <summary>
		/// Seconds that OnUpdate holds in this state while a second area bomb is pending;
		/// delayTimer adds Time.deltaTime each frame until it reaches this value.
		/// </summary>
		private const float            DELAY_TIMER                       = 1.0f;
		private DCGameBoard<Transform> gameBoard;
		private ClusterMatch<Transform> clusterMatch;
		/// <summary>
		/// Tiles around a real match, taken from the combination manager; left as an empty list
		/// when the cluster is a single tile, such as a bomb combo or a lone target tile.
		/// </summary>
		private List<GameTile<Transform>> clusterRadius;
		/// <summary>
		/// Tiles hit by bombs: every detonated bomb tile, plain cubes outside the cluster that a
		/// blast reaches, blockers, and blocked tiles struck by a blast.
		/// </summary>
		private HashSet<GameTile<Transform>> normalCubesAffectedByBombs;
		/// <summary>
		/// Filled only through AddToChecklistIfBomb's eel flag, and kept apart from the
		/// bomb-affected set.
		/// </summary>
		private HashSet<GameTile<Transform>> eelTargetCubes;
		/// <summary>
		/// Plain cubes reached by a blast that already belong to the cluster, collected so they can
		/// be checked again; emptied at the end when nothing was bomb-affected.
		/// </summary>
		private HashSet<GameTile<Transform>> recheckForBombAndMatch;
		/// <summary>
		/// Bonus for cubes turned into bombs by color-combo blasts: 100 for each new line bomb and
		/// 150 for each new area bomb.
		/// </summary>
		private int bombCreatedScore                                     = 0;
		/// <summary>
		/// Running total of per-bomb values added as each bomb in the chain is processed, e.g. an
		/// area bomb (250) that sets off a horizontal line bomb (200) gives 450.
		/// </summary>
		private int bombExplosionScore                                   = 0;
		/// <summary>
		/// Set when OnUpdate finds the game over with nothing left to remove; OnEnter does not
		/// reset it.
		/// </summary>
		private bool isDoingMovesCompensation                            = false;
		/// <summary>
		/// Result of DetermineAllRemovables for the current pass; it picks which of OnUpdate's two
		/// routes runs.
		/// </summary>
		private bool hasRemovables                                       = false;
		private bool isColorBomb                                         = false;
		private bool hasGoalPoint                                        = false;
		private bool delayForSecondAreaBomb                              = false;
		private bool didPlayBombsSfx                                     = false;
		private bool didPlayTileSfx                                      = false;
		private bool didPlayCubeSfx                                      = false;
		/// <summary>
		/// Size of the bomb-affected set minus the tiles whose cube still carries a bomb status;
		/// tiles with no cube stay in the count.
		/// </summary>
		private int bombAffectedWithoutTheBombs                          = 0;
		/// <summary>
		/// Cube type that color effects target; -1 means none chosen yet, in which case a plain
		/// color bomb picks a random type from 1 to 5 (Random.Range with int arguments excludes the
		/// upper bound).
		/// </summary>
		private int typeOfCubeToUseByColor                               = -1;
		/// <summary>
		/// State this one was entered from; it decides where the cluster comes from and how
		/// end-game routing behaves.
		/// </summary>
		private GameFlow.State previousState;
		/// <summary>
		/// Board position of an area bomb still to go off after a double area bomb swap; (-1,-1)
		/// means none, and HasSecondAreaBomb tests only x.
		/// </summary>
		private Vector2 secondAreaIncoming             = new Vector2 (-1, -1);
		private float delayTimer                       = 0;
		/// <summary>
		/// True when this pass's cluster came from the gachapon targets.
		/// </summary>
		public bool gachaponActivated                  = false;

		public DCDetermineRemovables(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
		{

		}

		/// <summary>
		/// Cluster of tiles this pass removes; DetermineAllRemovables replaces it on every pass.
		/// </summary>
		public ClusterMatch<Transform> OriginalCluster
		{
				get{ return clusterMatch;}
		}

		public List<GameTile<Transform>> ClusterRadius
		{
				get{ return clusterRadius;}
		}

		/// <summary>
		/// Bomb-affected set, rebuilt on each pass; see normalCubesAffectedByBombs for what it
		/// holds.
		/// </summary>
		public HashSet<GameTile<Transform>> BombAffected
		{
				get{ return normalCubesAffectedByBombs;}
		}

		public HashSet<GameTile<Transform>> EelTargetCubes
		{
				get{ return eelTargetCubes;}
		}

		public HashSet<GameTile<Transform>> RecheckHashBombAndMatch
		{
				get{ return recheckForBombAndMatch;}
		}

		public int BombCreationScore
		{
				get{ return bombCreatedScore;}
		}

		public int BombExplosionScore
		{
				get{ return bombExplosionScore;}
		}

		public bool IsDoingMovesCompensation
		{
				get{ return isDoingMovesCompensation;}
		}

		public bool IsColorBomb
		{
				get{ return isColorBomb;}
		}

		/// <summary>
		/// Runs once per pass, before OnUpdate, and computes hasRemovables up front so that
		/// OnUpdate only has to route.
		/// </summary>
		public override void OnEnter (GameFlow.State fromState)
		{
				base.OnEnter (fromState);

				// Scores, counters and sound flags are reset here because DetermineAllRemovables
				// only adds to them.
				bombCreatedScore              = 0;
				bombExplosionScore            = 0;
				bombAffectedWithoutTheBombs   = 0;
				didPlayBombsSfx               = false;
				didPlayTileSfx                = false;
				didPlayCubeSfx                = false;

				previousState       = fromState;
				typeOfCubeToUseByColor = -1;

				// With an eel on the board the color target comes from the swap: if just one of
				// the two swapped cubes is an eel, the other cube's type is used; two eels, or no
				// swap, leave -1.
				GameTile<Transform> eelTile = gameScene.EelTile;

				if (eelTile != null) {
						DCCube pickedTile  = GameScene.GetCubeFromGameTile (gameScene.PickedGameTile) as DCCube;
						DCCube  swappedTile = null;
						DCCube cube        = null;

						if (gameScene.TileToSwap != null) {
								swappedTile = GameScene.GetCubeFromGameTile (gameScene.TileToSwap) as DCCube;
								if (swappedTile.IsEel () && pickedTile.IsEel ()) {
										typeOfCubeToUseByColor = -1;
								} else if (swappedTile.IsEel ()) {
										typeOfCubeToUseByColor = pickedTile.Type;
								} else if (pickedTile.IsEel ()) {
										typeOfCubeToUseByColor = swappedTile.Type;
								}
						}

						// Fallback when no usable color was chosen (-1 or 0): scan the board row
						// by row and take the first cube whose type is below 6, e.g. if the first
						// cube found has type 3, color effects target type 3.
						if (typeOfCubeToUseByColor < 1) {
								foreach (GameTile<Transform> entry in gameScene.DCGameBoardProperty.AllTilesByRow()) {
										cube = GameScene.GetCubeFromGameTile (entry) as DCCube;
										if (cube != null && cube.Type < 6) {
												typeOfCubeToUseByColor = cube.Type;
												break;
										}
								}
						}
				}

				// gameBoard must be assigned before DetermineAllRemovables, which reads its
				// surrounding, row and column tile queries.
				gameBoard = gameScene.DCGameBoardProperty;
				// CheckForCombinations is called first, ahead of the match query inside
				// DetermineAllRemovables.
				gameScene.DCCombinationManagerProperty.CheckForCombinations ();
				hasRemovables = DetermineAllRemovables ();
				// comboCounter grows by one for each pass that finds removables; OnUpdate's
				// end-game routing compares it with 3.
				if (hasRemovables) {
						gameScene.comboCounter++;
				}

		}

		/// <summary>
		/// True only on CollectTarget levels once the count of remaining objective tiles is zero or
		/// below.
		/// </summary>
		private bool HasCollectedObjectivesOnBoard ()
		{
				if (gameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.CollectTarget) {
						return false;
				}
				if (gameScene.GetRemainingObjectiveTiles () <= 0) {
						return true;
				}
				return false;
		}

		private bool IsBoardSwitchConditionMet ()
		{
				return false;
		}

		/// <summary>
		/// Returns the next state once per frame. The pending second-area delay comes first, then
		/// the branch on hasRemovables that OnEnter computed.
		/// </summary>
		public override GameFlow.State OnUpdate ()
		{		
			// While the second area bomb delay runs, the current state is returned every frame;
			// once the timer reaches 1.0 it is reset and routing continues in that same frame.
			if (delayForSecondAreaBomb) {
					delayTimer += Time.deltaTime;
					if (delayTimer >= DELAY_TIMER) {
							delayTimer = 0;
							delayForSecondAreaBomb = false;
					} else {
							return GetGameFlow ().CurrentState;
					}
			}

			// A player swap is in progress only when both the picked tile and the swap target are
			// set.
			bool hasOnGoingSwap = gameScene.TileToSwap != null && gameScene.PickedGameTile != null; 

			if (!hasRemovables) {

					if (IsBoardSwitchConditionMet ()) {
							return GetGameFlow ().GetState (DiggyCubesFlow.GameState.BoardSwitch);
					}

					// End of game with nothing to remove: any leftover bombs, gacha triggers and
					// combo praise are played out before compensation or EndGame is reached.
					if (gameScene.IsEndOfGame ()) {
							isDoingMovesCompensation = true;
							DiggyCubesFlow.GameState gameState      = GetGameFlow ().GetBaseState (previousState.Id).StateId;
							bool hasCubesWithBombsAndEels           = gameScene.GetCubesWithBombsAndEels () != null;			
							bool tileToTransform                    = false;

							// tileToTransform becomes true when any gachapon view has met its mana
							// requirement and targets a CUBE.
							if (gameScene.DCLevelDataProperty.isChargedBombEnabled) {
									for (int i = 0; i < gameScene.UGuiHUD.GachaponViewCount(); i++) {
											if (gameScene.UGuiHUD.GetGachaponView (i).Gachapon != null) {
													if (gameScene.UGuiHUD.GetGachaponView (i).Gachapon.IsManaRequirementMet) {
															if (gameScene.UGuiHUD.GetGachaponView (i).Gachapon.GetCurrentTargetType () == GachaponTargetType.CUBE) {
																	tileToTransform = true;
															}
													}
											}
									}
							}

							DCTriggerBombsState dCTriggerBombsState   = GetGameFlow ().GetBaseState ((int)DiggyCubesFlow.GameState.TriggerBombs) as DCTriggerBombsState;
							DCTriggerGachaState dCTriggerGachaState   = GetGameFlow ().GetBaseState ((int)DiggyCubesFlow.GameState.TriggerGacha) as DCTriggerGachaState;
							// CheckIfHasPUBForTrigger is called before HasPUBForTrigger is read in
							// the branches below.
							dCTriggerGachaState.CheckIfHasPUBForTrigger ();

							// Priority order: leftover bombs or eels, or TriggerBombs not yet
							// entered, go first; then a ready gacha; then combo praise at 3 or
							// more; then EndGame when this pass follows ConvertMoves or
							// CubeCollectCompensation, so compensation is not started a second
							// time.
							if (hasCubesWithBombsAndEels || dCTriggerBombsState.FirstEnter) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.TriggerBombs);
							} else if (tileToTransform && dCTriggerGachaState.HasPUBForTrigger) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.TriggerGacha);
							} else if (gameScene.comboCounter >= 3) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.ComboCommendation);
							} else if (GetGameFlow ().GetBaseState (previousState.Id).StateId == DiggyCubesFlow.GameState.ConvertMoves || GetGameFlow ().GetBaseState (previousState.Id).StateId == DiggyCubesFlow.GameState.CubeCollectCompensation) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.EndGame);
							}

							// Starts compensation when nothing is left to trigger: line-bomb
							// levels convert moves, other levels collect cubes. The else branch is
							// reached only when a gacha is ready but has no trigger, because
							// leftover bombs already returned above.
							if (!hasCubesWithBombsAndEels && !tileToTransform) {
									if (gameScene.DCLevelDataProperty.isLineBombEnabled) {
											return GetGameFlow ().GetState (DiggyCubesFlow.GameState.ConvertMoves);
									} else {
											return GetGameFlow ().GetState (DiggyCubesFlow.GameState.CubeCollectCompensation);
									}
							} else {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.BoardSwitch);
							}
					}

					// Moves have run out but the game is not over, so the roulette gets a chance
					// to go on.
					if (gameScene.GetRemainingMoves () <= 0 && !gameScene.IsEndOfGame ()) {
						return GetGameFlow ().GetState (DiggyCubesFlow.GameState.Roulette);
					}

					// Objective checks: CollectTarget with every target collected, BeatScore with
					// no moves left, or any other type with all objectives met, each go to
					// BoardSwitch.
					if (!hasGoalPoint) {

							if (gameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectTarget && HasCollectedObjectivesOnBoard ()) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.BoardSwitch);
							}

							if (gameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.BeatScore) {
									if (gameScene.GetRemainingMoves () <= 0) {
											return GetGameFlow ().GetState (DiggyCubesFlow.GameState.BoardSwitch);
									}
							} else if (gameScene.HasAchievedAllObjectives () && gameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.BeatScore) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.BoardSwitch);
							}
					}

					// A swap that removed nothing is undone when undo is enabled; every other case
					// goes to ComboCommendation.
					if (gameScene.EnableUndoSwap) {
							if (hasOnGoingSwap) {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.UndoSwap);
							} else {
									return GetGameFlow ().GetState (DiggyCubesFlow.GameState.ComboCommendation);
							}
					} else {
						return GetGameFlow ().GetState (DiggyCubesFlow.GameState.ComboCommendation);
					}

			} else {
					// A move is spent only for a player swap while moves remain; cascades and
					// compensation passes cost nothing. The HUD starts blinking at 5 moves or
					// fewer.
					if (hasOnGoingSwap && gameScene.GetRemainingMoves () > 0) {
							gameScene.DCGameStats.TrackMove ();
							gameScene.movesUsedBeforeMovesComp = gameScene.DCGameStats.MoveUsed;
							int remainingMoveCount = gameScene.GetRemainingMoves();
							UIDataManager.Instance.ChangeValue("MoveConstraint", "" + remainingMoveCount);
								gameScene.UGuiHUD.AnimateDroppedMove();
							if(remainingMoveCount <= 5)
								gameScene.UGuiHUD.PlayBlinkingMoves(gameScene.GetRemainingMoves());
										
					}
					return GetGameFlow ().GetState (DiggyCubesFlow.GameState.BoardAnimation);
			}			
		}

		/// <summary>
		/// Clears the collections and drops the references to them, then calls base.Dispose last.
		/// </summary>
		public override void Dispose (){
				
				gameBoard = null;

				if (clusterMatch != null) {
						clusterMatch.ClearCluster ();
						clusterMatch = null;
				}

				if (clusterRadius != null) {
						clusterRadius.Clear ();
						clusterRadius = null;
				}

				if (normalCubesAffectedByBombs != null) {
						normalCubesAffectedByBombs.Clear ();
						normalCubesAffectedByBombs = null;
				}

				if (eelTargetCubes != null) {
						eelTargetCubes.Clear ();
						eelTargetCubes = null;
				}

				base.Dispose ();
		
		}

		/// <summary>
		/// True while a second area bomb is pending, e.g. after a double area swap stores (3,5); a
		/// reset to (-1,-1) makes it false.
		/// </summary>
		public bool HasSecondAreaBomb {
				get{ return secondAreaIncoming.x >= 0; }
		}

		/// <summary>
		/// Builds this pass's cluster and fills the bomb-affected, eel and recheck sets and the
		/// scores. Returns false when a swap is not allowed or nothing would be removed; the bomb
		/// chain runs only on the true path. Bombs are queued first-in, first-out, and checkList
		/// keeps each bomb tile from being queued twice.
		/// </summary>
		private bool DetermineAllRemovables ()
		{
				DCTriggerBombsState triggerBombState = GetGameFlow ().GetBaseState ((int)DiggyCubesFlow.GameState.TriggerBombs) as DCTriggerBombsState;
				isColorBomb = false;
				gachaponActivated = false;
				bool isASingleCube = false;
				// isSpecialSwap marks passes entered from ConvertMoves; it keeps the end-game
				// single-tile fallback below from firing.
				bool isSpecialSwap = GetGameFlow ().GetBaseState (previousState.Id).StateId == DiggyCubesFlow.GameState.ConvertMoves;
				bool doSecondBombArea = false;
				bool doingTutorial = false;

				// A pending second area bomb makes the stored tile the picked tile and re-arms its
				// cube as BombArea. It also starts the one-second delay and clears the stored
				// position so the bomb fires only once.
				if (HasSecondAreaBomb) {
						delayForSecondAreaBomb = doSecondBombArea = true;
						GameTile<Transform> secondBombTile = gameScene.DCGameBoardProperty [Mathf.FloorToInt (secondAreaIncoming.x), Mathf.FloorToInt (secondAreaIncoming.y)];
						gameScene.SetPickedTile ((int)secondBombTile.X, (int)secondBombTile.Y);
						DCCube secondBombCube = GameScene.GetCubeFromGameTile (secondBombTile) as DCCube;
						secondBombCube.SetCubeStatus (CubeStatus.BombArea);
						secondAreaIncoming = new Vector2 (-1, -1);
				}

				// Gacha pass: the cluster is the gachapon's targets; tiles whose cube is an item
				// are skipped, while tiles with no cube are still added.
				if (GetGameFlow ().GetBaseState (previousState.Id).StateId == DiggyCubesFlow.GameState.GachaExecuteAction) {
						gachaponActivated = true;
						clusterMatch = new ClusterMatch<Transform> ();
						foreach (GameTile<Transform> gt in gameScene.usedGachaponView.Gachapon.targets) {
								Tile tile  = GameScene.GetTileFromObject (gt.UserData);
								Cube cube = GameScene.GetCubeFromGameTile (gt);
								if (cube == null || (cube != null && !(cube as DCCube).IsAnItem)) {
										clusterMatch.AddTileToCluster (gt);
								}
						}
				} else if (GetGameFlow ().GetBaseState (previousState.Id).StateId == DiggyCubesFlow.GameState.CubeCollectCompensation) {
						// Compensation pass: the cubes chosen by the compensation state become the
						// cluster as they are.
						DCCollectCubeCompensation ccState = GetGameFlow ().GetBaseState ((int)DiggyCubesFlow.GameState.CubeCollectCompensation) as DCCollectCubeCompensation;
						List<GameTile<Transform>> cubesToCollect = ccState.CubesToCollect;

						clusterMatch = new ClusterMatch<Transform> ();
						foreach (GameTile<Transform> toCollect in cubesToCollect) {
								clusterMatch.AddTileToCluster (toCollect);
						}
				} else {
						// Tutorial swap check: one of the two swapped tiles has to be the
						// tutorial's picked tile and one its swap target. The tutorial is notified
						// only if this method reaches its successful end.
						if (GetGameFlow ().GetBaseState (previousState.Id).StateId == DiggyCubesFlow.GameState.SwapCubes) {
								if (gameScene.PickedGameTile != null && gameScene.TileToSwap != null) {
										if (gameScene.Tutorial_System.IsPickedTile ((int)gameScene.PickedGameTile.X, (int)gameScene.PickedGameTile.Y) || gameScene.Tutorial_System.IsPickedTile ((int)gameScene.TileToSwap.X, (int)gameScene.TileToSwap.Y)) {
												if (gameScene.Tutorial_System.IsTileToSwap ((int)gameScene.TileToSwap.X, (int)gameScene.TileToSwap.Y) || gameScene.Tutorial_System.IsTileToSwap ((int)gameScene.PickedGameTile.X, (int)gameScene.PickedGameTile.Y)) {
														if (gameScene.Tutorial_System.IsInTutorial) {
																doingTutorial = true;
														}
												}
										}
								}
						}

						clusterMatch = gameScene.DCCombinationManagerProperty.GetAllMatchesAsClusterMatch ();

						// Switches to a single-tile cluster holding TargetTile in three cases: a
						// second-area pass; no match while the target tile holds a bomb; or no
						// match during end-game bomb triggering that did not come from
						// ConvertMoves. If TargetTile is null the cluster stays empty.
						if (doSecondBombArea || (clusterMatch == null && gameScene.IsTargetTileHoldingABomb ()) || ((clusterMatch == null || clusterMatch.Count == 0) && (triggerBombState.BombIsTriggeredFromGameEnd && !isSpecialSwap))) {
								clusterMatch = new ClusterMatch<Transform> ();
								if (gameScene.TargetTile != null) {
										clusterMatch.AddTileToCluster (gameScene.TargetTile);
								}
								isASingleCube = true;
						}
				}
						
				// Tile where a swap combo's bomb goes off; once set, it replaces the cluster with
				// that single tile.
				GameTile<Transform> bombPoint = null;

				if (gameScene.TileToSwap != null) {
						DCCube pickedCube = GameScene.GetCubeFromGameTile (gameScene.PickedGameTile) as DCCube;
						DCCube swapTile   = GameScene.GetCubeFromGameTile (gameScene.TileToSwap) as DCCube;
			
						// A swap involving an item that may not be swapped removes nothing, and
						// the same holds for a color bomb swapped with any item.
						if ((pickedCube.IsAnItem && !pickedCube.AllowSwapAsItem) || (swapTile.IsAnItem && !swapTile.AllowSwapAsItem)) {
								return false;
						}

						if (pickedCube.CubeStatusProperty == CubeStatus.BombColor && swapTile.IsAnItem || swapTile.CubeStatusProperty == CubeStatus.BombColor && pickedCube.IsAnItem) {
								return false;
						}

						// Combo table: the first branch that matches wins. The picked cube is
						// reset to Normal and the swap target takes the combined status, e.g. a
						// horizontal line with a vertical line on a cross-enabled level becomes
						// BombCross on TileToSwap.
						if ((pickedCube.CubeStatusProperty == CubeStatus.BombLineHorizontal || pickedCube.CubeStatusProperty == CubeStatus.BombLineVertical) && (swapTile.CubeStatusProperty == CubeStatus.BombLineHorizontal || swapTile.CubeStatusProperty == CubeStatus.BombLineVertical) && gameScene.DCLevelDataProperty.isCrossBombEnabled) {
								swapTile.SetCubeStatus (CubeStatus.BombCross);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if (pickedCube.CubeStatusProperty == CubeStatus.BombArea && swapTile.CubeStatusProperty == CubeStatus.BombArea && gameScene.DCLevelDataProperty.isDoubleAreaBombEnabled) {
								swapTile.SetCubeStatus (CubeStatus.BombArea);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
								// Stores the swap tile so the next pass re-arms it as an area bomb
								// and sets it off a second time.
								secondAreaIncoming = new Vector2 (gameScene.TileToSwap.X, gameScene.TileToSwap.Y);
						} else if ((pickedCube.CubeStatusProperty == CubeStatus.BombLineHorizontal || pickedCube.CubeStatusProperty == CubeStatus.BombArea) && (swapTile.CubeStatusProperty == CubeStatus.BombLineHorizontal || swapTile.CubeStatusProperty == CubeStatus.BombArea) && gameScene.DCLevelDataProperty.isTripleLineBombEnabled) {
								swapTile.SetCubeStatus (CubeStatus.BombTripleLineClearHorizontal);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if ((pickedCube.CubeStatusProperty == CubeStatus.BombLineVertical || pickedCube.CubeStatusProperty == CubeStatus.BombArea) && (swapTile.CubeStatusProperty == CubeStatus.BombLineVertical || swapTile.CubeStatusProperty == CubeStatus.BombArea) && gameScene.DCLevelDataProperty.isTripleLineBombEnabled) {
								swapTile.SetCubeStatus (CubeStatus.BombTripleLineClearVertical);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if (pickedCube.CubeStatusProperty == CubeStatus.BombColor && swapTile.CubeStatusProperty == CubeStatus.BombColor && gameScene.DCLevelDataProperty.isSuperBombEnabled) {
								swapTile.SetCubeStatus (CubeStatus.BombBoardClear);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if ((pickedCube.CubeStatusProperty == CubeStatus.BombLineVertical || pickedCube.CubeStatusProperty == CubeStatus.BombColor) && (swapTile.CubeStatusProperty == CubeStatus.BombLineVertical || swapTile.CubeStatusProperty == CubeStatus.BombColor) && swapTile.CubeStatusProperty != pickedCube.CubeStatusProperty && gameScene.DCLevelDataProperty.isColoredLineBombEnabled) {
								if (pickedCube.CubeStatusProperty == CubeStatus.BombLineVertical) {
										typeOfCubeToUseByColor = pickedCube.Type;
								} else {
										typeOfCubeToUseByColor = swapTile.Type;
								}
								swapTile.SetCubeStatus (CubeStatus.BombColorLineBombVertical);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if ((pickedCube.CubeStatusProperty == CubeStatus.BombLineHorizontal || pickedCube.CubeStatusProperty == CubeStatus.BombColor) && (swapTile.CubeStatusProperty == CubeStatus.BombLineHorizontal || swapTile.CubeStatusProperty == CubeStatus.BombColor) && swapTile.CubeStatusProperty != pickedCube.CubeStatusProperty && gameScene.DCLevelDataProperty.isColoredLineBombEnabled) {
								if (pickedCube.CubeStatusProperty == CubeStatus.BombLineHorizontal) {
										typeOfCubeToUseByColor = pickedCube.Type;
								} else {
										typeOfCubeToUseByColor = swapTile.Type;
								}
								swapTile.SetCubeStatus (CubeStatus.BombColorLineBombHorizontal);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if ((pickedCube.CubeStatusProperty == CubeStatus.BombArea || pickedCube.CubeStatusProperty == CubeStatus.BombColor) && (swapTile.CubeStatusProperty == CubeStatus.BombArea || swapTile.CubeStatusProperty == CubeStatus.BombColor) && gameScene.DCLevelDataProperty.isColoredAreaBombEnabled) {
								if (pickedCube.CubeStatusProperty == CubeStatus.BombArea) {
										typeOfCubeToUseByColor = pickedCube.Type;
								} else {
										typeOfCubeToUseByColor = swapTile.Type;
								}
								swapTile.SetCubeStatus (CubeStatus.BombColorAreaBomb);
								bombPoint = gameScene.TileToSwap;
								DespawnFromCombination (pickedCube);
						} else if (swapTile.CubeStatusProperty == CubeStatus.BombNone && pickedCube.CubeStatusProperty == CubeStatus.BombColor) {
								typeOfCubeToUseByColor = swapTile.Type;
								bombPoint = gameScene.PickedGameTile;
						} else if (pickedCube.CubeStatusProperty == CubeStatus.BombNone && swapTile.CubeStatusProperty == CubeStatus.BombColor) {
								typeOfCubeToUseByColor = pickedCube.Type;
								bombPoint = gameScene.TileToSwap;
						} else if (gameScene.EelTile != null) {
								bombPoint = gameScene.EelTile;
						} else {
								// A swap with no combo and no match removes nothing.
								if (clusterMatch == null || clusterMatch.Count == 0) {
										return false;
								}
						}

						if (bombPoint != null) {
								clusterMatch = new ClusterMatch<Transform> ();
								clusterMatch.AddTileToCluster (bombPoint);
								isASingleCube = true;
						}
				} else if (clusterMatch == null || clusterMatch.Count == 0) {
						return false;	
				} 

				// A real match also clears its radius; single-tile clusters get an empty radius
				// list.
				if (isASingleCube) {
						clusterRadius = new List<GameTile<Transform>> ();		
				} else {
						clusterRadius = gameScene.DCCombinationManagerProperty.GetClusterRadius (clusterMatch);
				}

				normalCubesAffectedByBombs = new HashSet<GameTile<Transform>> ();
				eelTargetCubes = new HashSet<GameTile<Transform>> ();
				recheckForBombAndMatch = new HashSet<GameTile<Transform>> ();
				HashSet<GameTile<Transform>> checkList = new HashSet<GameTile<Transform>> ();
				List<GameTile<Transform>> hashList = new List<GameTile<Transform>> ();


				// In the plain color bomb and eel cases this adds whatever tile is picked, and
				// that tile may be the bomb point itself.
				if (gameScene.TileToSwap != null && bombPoint != null) {
						//Means swapping resulted to a bomb type, so add to list.
						normalCubesAffectedByBombs.Add (gameScene.PickedGameTile);
				}
							
				// Seeds the queue from the cluster. Bomb and eel cubes are queued, and plain
				// cluster cubes land in the recheck set because they are already in the cluster.
				for (int i = 0; i < clusterMatch.Count; i++) {
						GameTile<Transform> gT = clusterMatch.GetTileAt (i);
						if (IsCubeInTileAnItem (gT)) {
								continue;
						}
						AddToChecklistIfBomb (gT, checkList, hashList);
				}
							
				//Set chain reactions and add to list.
				while (hashList.Count > 0) {
						GameTile<Transform> gT =  hashList [0];
						hashList.RemoveAt (0);


						// A tile with no cube is skipped; if it is a blocker, blocked, or
						// collected on blast, CheckIfTileIsBlocked has already recorded it.
						if (CheckIfTileIsBlocked (gT)) {
								continue;
						}

						DCCube next = GameScene.GetCubeFromGameTile (gT) as DCCube;

						if (next == null) {
								continue;
						}

						switch (next.CubeStatusProperty) {
						// Area bomb: all surrounding tiles except its own.
						case CubeStatus.BombArea:
								bombExplosionScore += 250;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.SurroundingTiles((int)gT.X, (int)gT.Y)) {
										if (entry == gT) {
												continue;
										}
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}

								// Blast particles play only for bombs that belong to the cluster;
								// the y coordinate is passed negated.
								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						case CubeStatus.BombColor:

								// A color bomb with no chosen color picks a random type from 1 to
								// 5 and keeps it for the rest of this pass.
								if (typeOfCubeToUseByColor == -1) {
										typeOfCubeToUseByColor = Random.Range (1, 6);
								}

								isColorBomb = true;
								normalCubesAffectedByBombs.Add (gT);
								bombExplosionScore += 500;
								// Only normal tiles whose cube has the chosen type are passed on,
								// because the type filter is on; bombs of that color then chain.
								foreach (GameTile<Transform> entry in gameScene.DCGameBoardProperty.AllTilesByRow()) {
										if (!gameScene.IsTileNormal (entry)) {
												continue;
										}
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList, true, typeOfCubeToUseByColor);
								}

								gameScene.AdvancedBoardAnimation.AnimateColorBombCollection (gT, gameBoard, typeOfCubeToUseByColor, null, null);
								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						// Cross bomb: its full column and its full row.
						case CubeStatus.BombCross:
								bombExplosionScore += 400;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.TilesInColumn((int)gT.X)) {
										if (entry == gT) {
												continue;
										}
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}
								foreach (GameTile<Transform> entry in gameBoard.TilesInRow((int)gT.Y)) {
										if (entry == gT) {
												continue;
										}
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}

								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						case CubeStatus.BombLineHorizontal:
								bombExplosionScore += 200;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.TilesInRow((int)gT.Y)) {
										if (entry == gT) {
												continue;
										}
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}
								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						case CubeStatus.BombLineVertical:
								bombExplosionScore += 200;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.TilesInColumn((int)gT.X)) {
										if (entry == gT) {
												continue;
										}
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}

								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						// Three-row clear centered on the bomb's row; rows outside the board are
						// skipped, e.g. a bomb at Y=0 clears rows 0 and 1 only. The center row
						// includes the bomb tile, which checkList keeps from being queued again.
						case CubeStatus.BombTripleLineClearHorizontal:
								bombExplosionScore += 450;
								int yBelow = (int)gT.Y - 1;
								int yCenter = (int)gT.Y;
								int yAbove = (int)gT.Y + 1;
								normalCubesAffectedByBombs.Add (gT);
								if (yBelow >= 0) {
										foreach (GameTile<Transform> entry in gameBoard.TilesInRow(yBelow)) {
												if (entry == gT) {
														continue;
												}
												if (IsCubeInTileAnItem (entry)) {
														continue;
												}
												AddToChecklistIfBomb (entry, checkList, hashList);
										}
								}

								foreach (GameTile<Transform> entry in gameBoard.TilesInRow(yCenter)) {
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}

								if (yAbove < gameScene.BoardHeight) {
										foreach (GameTile<Transform> entry in gameBoard.TilesInRow(yAbove)) {
												if (entry == gT) {
														continue;
												}
												if (IsCubeInTileAnItem (entry)) {
														continue;
												}
												AddToChecklistIfBomb (entry, checkList, hashList);
										}
								}

								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						// Three-column clear, bounded by 0 and BoardWidth, in the same way as the
						// row version.
						case CubeStatus.BombTripleLineClearVertical:
								bombExplosionScore += 450;
								int xLeft = (int)gT.X - 1;
								int xCenter = (int)gT.X;
								int xRight = (int)gT.X + 1;
								normalCubesAffectedByBombs.Add (gT);
								if (xLeft >= 0) {
										foreach (GameTile<Transform> entry in gameBoard.TilesInColumn(xLeft)) {
												if (entry == gT) {
														continue;
												}
												if (IsCubeInTileAnItem (entry)) {
														continue;
												}
												AddToChecklistIfBomb (entry, checkList, hashList);
										}
								}

								foreach (GameTile<Transform> entry in gameBoard.TilesInColumn(xCenter)) {
										if (IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}

								if (xRight < gameScene.BoardWidth) {
										foreach (GameTile<Transform> entry in gameBoard.TilesInColumn(xRight)) {
												if (entry == gT || IsCubeInTileAnItem (entry)) {
														continue;
												}
												AddToChecklistIfBomb (entry, checkList, hashList);
										}
								}

								CheckForBasicBlastParticles (next, gT, (int)gT.X, -(int)gT.Y);
								break;

						// Board clear: every tile except its own, walked column by column; no
						// particle call.
						case CubeStatus.BombBoardClear:
								bombExplosionScore += 1000;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.AllTilesByColumn()) {
										if (entry == gT || IsCubeInTileAnItem (entry)) {
												continue;
										}
										AddToChecklistIfBomb (entry, checkList, hashList);
								}
								break;

						// Every cube of the chosen color becomes a random horizontal or vertical
						// line bomb and is queued, so each one goes off later in this same loop.
						// For example, 4 such cubes add 400 to bombCreatedScore and then 200 each
						// to bombExplosionScore. Blank and blocked tiles are skipped, and blockers
						// are added to the affected set directly.
						case CubeStatus.BombColorLineBombHorizontal:
								bombExplosionScore += 700;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.AllTilesByColumn()) {		

										if (entry.X == gT.X && entry.Y == gT.Y) {
												continue;
										}
										DCTile tile = GameScene.GetTileFromObject (entry.UserData) as DCTile;
										if (tile.IsBlank || tile.IsBlocked || IsCubeInTileAnItem (entry)) {
												continue;
										}

										DCBlocker dCBlocker = DiggyCubesGameScene.GetBlockerFromGameTile (entry);
										if (dCBlocker != null) {
												normalCubesAffectedByBombs.Add (entry);
										} else {
												DCCube coloredCube = GameScene.GetCubeFromGameTile (entry) as DCCube;
												if (coloredCube != null && coloredCube.Type == typeOfCubeToUseByColor) {
														bombCreatedScore += 100;
														int rand = Random.Range (0, 2);
														if (rand == 0) {
																coloredCube.SetCubeStatus (CubeStatus.BombLineHorizontal);
														} else {
																coloredCube.SetCubeStatus (CubeStatus.BombLineVertical);
														}

														if (entry == gT) {
																continue;
														}
														AddToChecklistIfBomb (entry, checkList, hashList);
												}
										}

								}	

								gameScene.AdvancedBoardAnimation.AnimateColorBombCollection (gT, gameBoard, typeOfCubeToUseByColor, null, null);
								break;

						case CubeStatus.BombColorLineBombVertical:
								bombExplosionScore += 700;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.AllTilesByColumn()) {	

										if (entry.X == gT.X && entry.Y == gT.Y) {
												continue;
										}
										DCTile tile = GameScene.GetTileFromObject (entry.UserData) as DCTile;
										if (tile.IsBlank || tile.IsBlocked || IsCubeInTileAnItem (entry)) {
												continue;
										}
										DCBlocker dCBlocker = DiggyCubesGameScene.GetBlockerFromGameTile (entry);
										if (dCBlocker != null) {
												normalCubesAffectedByBombs.Add (entry);
										} else {
												DCCube coloredCube = GameScene.GetCubeFromGameTile (entry) as DCCube;
												if (coloredCube != null && coloredCube.Type == typeOfCubeToUseByColor) {
														bombCreatedScore += 100;
														int rand = Random.Range (0, 2);
														if (rand == 0) {
																coloredCube.SetCubeStatus (CubeStatus.BombLineHorizontal);
														} else {
																coloredCube.SetCubeStatus (CubeStatus.BombLineVertical);
														}
														if (entry == gT) {
																continue;
														}
														AddToChecklistIfBomb (entry, checkList, hashList);
												}
										}
								}

								gameScene.AdvancedBoardAnimation.AnimateColorBombCollection (gT, gameBoard, typeOfCubeToUseByColor, null, null);
								break;

						// Same sweep as above, but the chosen-color cubes become area bombs (150
						// each) and blockers are not added separately.
						case CubeStatus.BombColorAreaBomb:
								bombExplosionScore += 750;
								normalCubesAffectedByBombs.Add (gT);
								foreach (GameTile<Transform> entry in gameBoard.AllTilesByColumn()) {												
										if (entry.X == gT.X && entry.Y == gT.Y) {
												continue;
										}
										DCTile tile = GameScene.GetTileFromObject (entry.UserData) as DCTile;
										if (tile.IsBlank || tile.IsBlocked || IsCubeInTileAnItem (entry)) {
												continue;
										}
										DCCube coloredCube = GameScene.GetCubeFromGameTile (entry) as DCCube;
										if (coloredCube != null && coloredCube.Type == typeOfCubeToUseByColor) {
												bombCreatedScore += 150;
												coloredCube.SetCubeStatus (CubeStatus.BombArea);
												if (entry == gT) {
														continue;
												}
												AddToChecklistIfBomb (entry, checkList, hashList);							
										}

								}	

								gameScene.AdvancedBoardAnimation.AnimateColorBombCollection (gT, gameBoard, typeOfCubeToUseByColor, null, null);
								break;
						}
						
				}

				// Starts from the set size and subtracts each cube that still has a bomb status,
				// e.g. 10 affected tiles holding 3 bombs give 7.
				bombAffectedWithoutTheBombs = normalCubesAffectedByBombs.Count;

				foreach (GameTile<Transform> gt in normalCubesAffectedByBombs) {
						DCCube cube = (DCCube)GameScene.GetCubeFromGameTile (gt);
						if (cube == null) {
								continue;
						}

						if (cube.CubeStatusProperty != CubeStatus.BombNone) {
								bombAffectedWithoutTheBombs--;
						}

				}

				// With no bomb-affected tiles, the recheck set is dropped for this pass.
				if (normalCubesAffectedByBombs.Count == 0) {
						recheckForBombAndMatch.Clear ();
				}

				checkList.Clear ();
				checkList = null;
				hashList.Clear ();
				hashList = null;

				// The tutorial is told about the match only when the method reaches this
				// successful end.
				if (doingTutorial) {
						gameScene.Tutorial_System.OnMatch ();
				}

				return true;
		}

		/// <summary>
		/// False for a tile with no cube; the direct cast throws InvalidCastException if the cube
		/// is not a DCCube.
		/// </summary>
		private bool IsCubeInTileAnItem (GameTile<Transform> gt)
		{
				Cube cube = GameScene.GetCubeFromGameTile (gt);
				if (cube == null) {
						return false;
				}
				DCCube dCCube = (DCCube)cube;
				return dCCube.IsAnItem;
		}

		/// <summary>
		/// Sorts one tile reached by a blast. Bombs and eels are queued once each; plain cubes go
		/// to the affected set when outside the cluster or to the recheck set when inside it; items
		/// are ignored. With toCheckType set, cubes of any other type are skipped. Tiles with no
		/// cube are passed to CheckIfTileIsBlocked.
		/// </summary>
		private void AddToChecklistIfBomb (GameTile<Transform> gt, HashSet<GameTile<Transform>> toCheck, List<GameTile<Transform>> hashList, bool toCheckType = false, int typeRef = -1, bool isEel = false)
		{
				DCCube next = GameScene.GetCubeFromGameTile (gt) as DCCube;
				if (next == null) {
						CheckIfTileIsBlocked (gt);
						return;
				}

				if (toCheckType && next.Type != typeRef) {
						return;
				}

				// HashSet.Add returns false for a tile already seen, which keeps a bomb from being
				// queued, and so detonated, more than once.
				if (next.CubeStatusProperty != CubeStatus.BombNone || next.IsEel ()) {
						if (!next.IsAnItem) {

								if (toCheck.Add (gt)) {
										hashList.Add (gt);
								}
						} 
				} else if (!next.IsAnItem) {
						if (!clusterMatch.IsInCluster (gt)) {
								if (isEel) {
										eelTargetCubes.Add (gt);
								} else if (!normalCubesAffectedByBombs.Contains (gt)) {
										normalCubesAffectedByBombs.Add (gt);
								}
						} else if (!recheckForBombAndMatch.Contains (gt)) {
								recheckForBombAndMatch.Add (gt);
						}			
				}
		}

		/// <summary>
		/// Resets the picked cube to Normal so the cube used up by a combo no longer acts as a bomb
		/// of its own.
		/// </summary>
		private void DespawnFromCombination (DCCube pickedCube)
		{
				pickedCube.SetCubeStatus (CubeStatus.Normal);
		}

		/// <summary>
		/// Returns true only for a tile with no cube that is a path blocker, blocked, or collected
		/// on blast; such tiles outside the cluster are added to the bomb-affected set as a side
		/// effect.
		/// </summary>
		private bool CheckIfTileIsBlocked (GameTile<Transform> tileToCheck)
		{
				DCCube cube = GameScene.GetCubeFromGameTile (tileToCheck) as DCCube;
				if (cube != null) {
						return false;
				}

				DCTile tile = GameScene.GetTileFromObject (tileToCheck.UserData) as DCTile;
				if (tile != null) {
						if (tile.IsNormalPathBlocker || tile.IsBlocked || tile.CollectOnBlast) {
								if (!clusterMatch.IsInCluster (tileToCheck)) {
										normalCubesAffectedByBombs.Add (tileToCheck);
								}
								return true;
						}
				}
				
				return false;
		}

		/// <summary>
		/// Triggers the cube's explosion effect only for a bomb that belongs to the original
		/// cluster; chained bombs outside it get no call here. Returns whether it fired.
		/// </summary>
		private bool CheckForBasicBlastParticles (DCCube cube, GameTile<Transform> gTile, int gridX, int gridY)
		{
				if (!clusterMatch.IsInCluster (gTile)) {
						return false;
				}
				if (cube.CubeStatusProperty == CubeStatus.BombNone) {
						return false;
				}

				cube.TriggerExplosion (gridX, gridY);
				return true;
		}

		/// <summary>
		/// Value computed at the end of DetermineAllRemovables; it stays 0 for passes that returned
		/// false early, since OnEnter resets it.
		/// </summary>
		public int GetBombAffectedCubesExcludingTheBombs {
				get{ return bombAffectedWithoutTheBombs; }
		}
}
