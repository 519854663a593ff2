/*
 * Runs one step of the match-resolution flow. It takes the cluster, bomb, eel and radius sets that
 * the DetermineRemovables state computed, then breaks cages, collects tile levels and cubes,
 * spawns newly earned bombs and adds up the score. OnEnter does all the work in a fixed order. On
 * the normal path, bombs are scheduled from combinations first, then the cluster, bomb-affected
 * tiles and cluster radius are collected, and the score is totalled last. When a gachapon was
 * used, the action type chooses which collectors run instead. Per-entry flags and totals are reset
 * on each entry, so every sound plays at most once per move. OnUpdate then routes to OnGachaFilled
 * or SpawnCubes, and OnExit updates the count of moves that broke no tile.
 */
using UnityEngine;
using System.Collections.Generic;

using TelriDor.Internal;
using TelriDor;
public class DCClearRemovables : DCBaseState {

	/// <summary>
	/// Threshold for movesWithNoBrokenTile. Once the counter reaches it, the next OnEnter sets the
	/// counter back to zero.
	/// </summary>
	public const int OBJECTIVE_REMINDER_COUNT = 3;
	/// <summary>
	/// Counter that lasts across entries. OnExit raises it after a move that broke no tile and sets
	/// it to zero after a move that did. Tutorial moves are not counted.
	/// </summary>
	private int movesWithNoBrokenTile;
	private bool didBreakATile = false;
	/// <summary>
	/// Score earned during this entry. It is reset in OnEnter, passed by ref into the collectible
	/// helper, raised by cage breaks and the Calculate methods, then tracked and shown in
	/// CalculateTotalScore.
	/// </summary>
	private int accumulatedScore = 0;
	private int animatedStars = 0;
	private bool didCollectATile = false;
    private DCCollectibleHelper collectibleHelper;
	/// <summary>
	/// These three flags let each sound play at most once per entry, however many tiles trigger it.
	/// </summary>
	private bool didPlayBombsSfx = false;
	private bool didPlayTileSfx = false;
	private bool didPlayCubeSfx = false;
	/// <summary>
	/// Set at the end of OnEnter if a gachapon view's mana requirement is met. OnUpdate uses it to
	/// pick the next state.
	/// </summary>
	private bool didGachaChargeUp = false;
	private int objectiveCollected;
	private GameFlow.State previousState;
	/// <summary>
	/// Maps a tile to the bomb status to spawn there once its cube has been collected. Only
	/// GenerateBombsFromCombinations builds it, and CollectCubeAndTile reads it.
	/// </summary>
	private Dictionary<GameTile<Transform>, CubeStatus> scheduledBombCreator;
	private List<Combination<Transform>> combinationsWithGeneratedBombs;
	/// <summary>
	/// Bonus for cluster cubes turned into bombs: 100 for a line bomb, 150 for an area bomb, 250
	/// for a color bomb. CalculateScoreFromBombBlast adds it to accumulatedScore.
	/// </summary>
	private int convertedToBombScore = 0;
	/// <summary>
	/// One charge per cube collected while charged bombs are enabled and a pet is present. OnEnter
	/// adds the total to the scene's ManaCollectionCounter.
	/// </summary>
	private int totalCharges = 0;

    public DCClearRemovables(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

	public int MovesWithNoBrokenTile {
		get {
			return movesWithNoBrokenTile;
		}
	}

	public override void OnEnter (GameFlow.State fromState){
		// The counter is reset only at the threshold. For example, three moves without a broken
		// tile leave it at 3 after OnExit, and the next entry clears it.
		if(movesWithNoBrokenTile >= OBJECTIVE_REMINDER_COUNT)
		{
			movesWithNoBrokenTile = 0;
		}
		objectiveCollected = 0;
		totalCharges = 0;
		didBreakATile = false;

		base.OnEnter(fromState);

		didPlayBombsSfx = false;
		didPlayTileSfx = false;
		didPlayCubeSfx = false;
		didGachaChargeUp = false;
		previousState = fromState;
		accumulatedScore = 0;
		convertedToBombScore = 0;

		// The scene's helper is cached on the first entry and kept until Dispose clears it.
		if (collectibleHelper == null)
		{
			collectibleHelper = gameScene.CollectibleHelper;
		}

        // This state holds the sets this class consumes: OriginalCluster, BombAffected,
        // RecheckHashBombAndMatch, EelTargetCubes and ClusterRadius, along with the
        // gachaponActivated flag.
        DCDetermineRemovables detState = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;
		if (detState.gachaponActivated)
		{
			// done stays true only when the action belongs to none of the three groups below. In
			// that case the normal collectors run, but without scheduling bombs from combinations.
			bool done = true;
			if(gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstaclesPlusMove)
			{
				// The plus-move action grants its bonus moves before anything is collected.
				gameScene.AddMoves(gameScene.usedGachaponView.Gachapon.GetBonusPassiveModifier());

				// Turn off the moves meter if it was glowing (remaining moves are now more than 5)
				if ( gameScene.GetRemainingMoves() > 5 ) {
					gameScene.UGuiHUD.StopBlinkingMoves();
				}
			}

			if (gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectObstacles ||
			   gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstacles ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstacles ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstaclesPlusMove ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.DestroyAllObstacles)
			{
				CollectGachaponTargetObstacles(detState);
				done = false;
			}
			
			if (gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTiles ||
			   gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesAndCubes ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstacles ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstaclesPlusMove)
			{
				CollectGachaponTargetTiles(detState);
				done = false;
			}
			
			if (gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.SummonBomb ||
			   gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesAndCubes ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstacles ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectAllCubesOfSameType ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.TransformToRandomBombAndCollect ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.TransformToRandomLineBombAndCollect ||
				gameScene.usedGachaponView.Gachapon.GachaponActionProperty == GachaponAction.CollectTilesCubesAndObstaclesPlusMove)
			{
				// Cluster cubes are collected first, then the bomb-affected tiles, which use the
				// gachapon variant that skips the recheck and eel sets.
				CollectGachaponTargetCubes(detState);
				CollectCubesFromBombsGachaponStyle(detState);
				done = false;
			}
			
			if (done)
			{
				CollectCubesAndTilesFromCluster(detState);
				CollectCubesFromBombs(detState);
				ProcessClusterRadius(detState);
			}
		}
		else
		{
			// Bombs must be scheduled before any cube is collected, because CollectCubeAndTile
			// spawns a bomb on a tile only if scheduledBombCreator already holds that tile.
			GenerateBombsFromCombinations();
			CollectCubesAndTilesFromCluster(detState);
			CollectCubesFromBombs(detState);
			ProcessClusterRadius(detState);
		}
		// Runs after every collector, because cage breaks and convertedToBombScore are only known
		// once collection is done.
		CalculateTotalScore(detState);

		detState = null;


		// Views with no gachapon are skipped. The loop stops at the first gachapon whose mana
		// requirement is met, so one full gachapon is enough to set the flag.
		for(int i=0; i<gameScene.UGuiHUD.GachaponViewCount(); i++)
		{
			if (gameScene.UGuiHUD.GetGachaponView(i).Gachapon == null) continue;
			didGachaChargeUp = gameScene.UGuiHUD.GetGachaponView(i).Gachapon.IsManaRequirementMet;
			if(didGachaChargeUp) 
				break;
		}

		if (didGachaChargeUp)
		{
			// The tutorial event key includes the selected level. For example, level 12 gives
			// "OnGachaFilledAtLevel12".
			gameScene.Tutorial_System.CheckForTutorial(TutorialType.EVENT, "OnGachaFilledAtLevel" + PlayerProfile.GetInstance().SelectedLevel);
			if (gameScene.Tutorial_System.HasActiveTutorial && !gameScene.Tutorial_System.TutorialStarted)
			{
				gameScene.Tutorial_System.StartTutorial(null);
			}
		}
		gameScene.ManaCollectionCounter += totalCharges;
	}

	public override void OnExit ()
	{
        // Sand breaks are counted elsewhere during the move. One sound plays for all of them on
        // exit, and then the count is cleared.
        if(DCBreakableTile.SandBreakCount>0){
            DCSoundManager.GetInstance().PlaySfx("SandBreak", true, 0f);
            DCBreakableTile.ResetSandBreakCount();
        }
        if(!gameScene.Tutorial_System.IsInTutorial)
        {
            if(didBreakATile)
            {
                movesWithNoBrokenTile = 0;
            }
            else
            {
                movesWithNoBrokenTile++;
            }
        }
	}

	/// <summary>
	/// Fills scheduledBombCreator for every combination whose bomb type the level allows. A
	/// combination that holds the swapped tile, or the picked tile when both tiles exist, gets its
	/// bomb on that tile. An L or T shape gets an area bomb at its intersection tile. Any other
	/// combination gets its bomb on its first tile only, because the inner loop breaks after one
	/// pass. Each earning combination is also recorded in combinationsWithGeneratedBombs.
	/// </summary>
	private void GenerateBombsFromCombinations()
	{
		scheduledBombCreator = new Dictionary<GameTile<Transform>, CubeStatus>();
		combinationsWithGeneratedBombs = new List<Combination<Transform>>();

		Combination<Transform> combinationOfTileToSwap = gameScene.DCCombinationManagerProperty.GetCombinationOfTile(gameScene.TileToSwap);
		Combination<Transform> combinationOfPickedTile = gameScene.DCCombinationManagerProperty.GetCombinationOfTile(gameScene.PickedGameTile);

		for(int i=0; i<gameScene.DCCombinationManagerProperty.Combinations.Count; i++)
		{
			Combination<Transform> currentCombination = gameScene.DCCombinationManagerProperty.Combinations[i];
			
			if(currentCombination == combinationOfTileToSwap || 
			   (currentCombination == combinationOfPickedTile && gameScene.PickedGameTile != null && gameScene.TileToSwap != null))
			{
				//We create bomb in one of the combinations part of cycle in these cases:
				//1.  The combination where combinationOfTileToSwap belongs to
				//2.	The combination where combinationOfPickedTile belongs to
				//	This may happen when single tile swap has 2 combinations intersection i.e. it's in both combinations
				int tileCount = (int)(gameScene.TileToSwap.Y - gameScene.PickedGameTile.Y);
				int tileCountX = (int)(gameScene.TileToSwap.X - gameScene.PickedGameTile.X);
				CubeStatus status = gameScene.DCCombinationManagerProperty.ProcessCombinationForBombCreation(currentCombination);
				bool isBombStatusEnabled = CheckIfBombEnabled(status);
				if(status != CubeStatus.Normal && isBombStatusEnabled)
				{
					// The swap direction overrides the manager's line orientation, using the Y
					// difference (tileCount) and X difference (tileCountX). For example, picked
					// (2,5) swapped with (3,5) gives 0 and 1, so the bomb is horizontal. A
					// diagonal or zero difference keeps the manager's status.
					if (status == CubeStatus.BombLineVertical || status == CubeStatus.BombLineHorizontal)
					{
						if (tileCount == 0 && tileCountX != 0)
						{
							status = CubeStatus.BombLineHorizontal;
						}
						else if (tileCount != 0 && tileCountX == 0)
						{
							status = CubeStatus.BombLineVertical;
						}
					}

					// If both tiles share one combination, the swapped tile wins. Dictionary.Add
					// throws ArgumentException on a duplicate key, so each tile can be scheduled
					// only once per call.
					if(currentCombination == combinationOfTileToSwap)
					{
						scheduledBombCreator.Add(gameScene.TileToSwap, status);
					}
					else if(currentCombination == combinationOfPickedTile)
					{
						scheduledBombCreator.Add(gameScene.PickedGameTile, status);
					}
					
					combinationsWithGeneratedBombs.Add(currentCombination);
				}
			}
			else
			{
				// In this branch the status is not checked with CheckIfBombEnabled. Only the
				// level's area-bomb flag guards it.
				if(currentCombination.IsLorT && gameScene.DCLevelDataProperty.isAreaBombEnabled)
				{
					CubeStatus lorTBombStatus = gameScene.DCCombinationManagerProperty.ProcessCombinationForBombCreation(currentCombination);
					scheduledBombCreator.Add (currentCombination.findIntersectionTile(), lorTBombStatus);
					combinationsWithGeneratedBombs.Add(currentCombination);
				}
				else
				{
					foreach(GameTile<Transform> tile in currentCombination.AllTiles())
					{
						CubeStatus status = gameScene.DCCombinationManagerProperty.ProcessCombinationForBombCreation(currentCombination);
						bool isBombStatusEnabled = CheckIfBombEnabled(status);

						if(status != CubeStatus.Normal && isBombStatusEnabled)
						{
							scheduledBombCreator.Add(tile, status);
							combinationsWithGeneratedBombs.Add(currentCombination);
						}

						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps each bomb status to the level flag that allows it. Normal, or any status not listed,
	/// returns false.
	/// </summary>
	private bool CheckIfBombEnabled(CubeStatus status)
	{
		bool isBombStatusEnabled = false;
		switch(status)
		{
		case CubeStatus.BombLineHorizontal:
		case CubeStatus.BombLineVertical:
			isBombStatusEnabled = gameScene.DCLevelDataProperty.isLineBombEnabled;
			break;
		case CubeStatus.BombArea:
			isBombStatusEnabled = gameScene.DCLevelDataProperty.isAreaBombEnabled;
			break;
		case CubeStatus.BombColor:
			isBombStatusEnabled = gameScene.DCLevelDataProperty.isColorBombEnabled;
			break;
		}
		
		return isBombStatusEnabled;
	}

	public override GameFlow.State OnUpdate()
	{
		gameScene.ResetTilesInteracted();
		// The game counts as ending if the scene says so or if this is the last board. For
		// example, with 3 boards and BoardIndex 2, 3 < 3 is false, so it is the end.
		bool endOfGame = gameScene.IsEndOfGame() || !((gameScene.BoardIndex + 1) < gameScene.LevelBoards.Count);
		if(didGachaChargeUp && !endOfGame)
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.OnGachaFilled);

		return GetGameFlow().GetState(DiggyCubesFlow.GameState.SpawnCubes);
	}

	public override void Dispose()
	{
		collectibleHelper = null;
		base.Dispose();
	}

	/// <summary>
	/// For each cluster tile, damages any cage through TryToBreakCage. The blast sound plays once,
	/// on the first tile that has no cage.
	/// </summary>
	private void CollectGachaponTargetObstacles(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}

		ClusterMatch<Transform> match = determiner.OriginalCluster;
		if (match == null) {return;}

		for(int i=0; i<match.Count; i++)
		{
			GameTile<Transform> gameTile = match.GetTileAt (i);
			DCTile tile = (DCTile)GameScene.GetTileFromObject(gameTile.UserData);
			DCBlocker cage = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);

			bool tileCollected = cage == null;
			TryToBreakCage(gameTile, cage);

			if (tileCollected && !didPlayTileSfx)
			{
				didPlayTileSfx = true;
				DCSoundManager.GetInstance().PlaySfx("TileObstacleBlast", true, 0f);
			}
		}
	}

	private void CollectGachaponTargetTiles(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}
		
		ClusterMatch<Transform> match = determiner.OriginalCluster;
		if (match == null) {return;}
		
		for(int i=0; i<match.Count; i++)
		{
			GameTile<Transform> gameTile = match.GetTileAt (i);
			DCTile tile = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;

			// Tiles that are not collectable by blast, combine or radius are skipped.
			if (!tile.CollectOnBlast && !tile.CollectOnCombine && !tile.CollectOnRadius)
				continue;
			
			CollectGachaponTargetTile(gameTile);
		}
	}
	
	private void CollectGachaponTargetCubes(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}
		
		ClusterMatch<Transform> match = determiner.OriginalCluster;
		if (match == null) {return;}
		
		for(int i=0; i<match.Count; i++)
		{
			GameTile<Transform> gameTile = match.GetTileAt (i);
			DCTile tile = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			// Blocked tiles keep their cubes under this action.
			if (tile.IsBlocked)
				continue;
			
			CollectGachaponTargetCube(gameTile);
		}
	}

	/// <summary>
	/// When a gachapon is active, calls the helper up to the action modifier's count, stopping at
	/// the first false. For example, with a modifier of 3 the tile is collected at most three
	/// times. Otherwise it collects once as a match.
	/// </summary>
	private void CollectGachaponTargetTile(GameTile<Transform> pGameTile)
	{
		DCDetermineRemovables detState = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;

		Tile tile = GameScene.GetTileFromObject(pGameTile.UserData);

		// Do N times -- so collect ALL N charges on tile
		if (detState.gachaponActivated) {
			if (tile is DCBreakableTile) {
				DCBreakableTile breakTile = (DCBreakableTile) tile;
				if (breakTile.Level > 0 && !didPlayTileSfx)
				{
					didPlayTileSfx = true;
					DCSoundManager.GetInstance().PlaySfx("TileObstacleBlast", true, 0f);
				}
			}
			for (int a = 0 ; a < gameScene.usedGachaponView.Gachapon.GetCurrentActionModifier() ; ++a){
				if (!collectibleHelper.CollectTileGachaponStyle (pGameTile, ref accumulatedScore)) {break;}
				didBreakATile = true;
			}

		}
		else
		{
			if (collectibleHelper.CollectAsObjectiveTileFromMatch(tile, ref accumulatedScore))
			{
				didBreakATile = true;
			}
		}
	}

	/// <summary>
	/// Removes one cube for a gachapon action. Tiles with a live cage (Level above 0) are left
	/// alone. Bomb cubes outside the cluster and away from the swapped tiles explode. The particle
	/// depends on whether a color bomb is in play. Objective cubes fly to the HUD, and all other
	/// cubes are killed with an animation.
	/// </summary>
	private void CollectGachaponTargetCube(GameTile<Transform> pGameTile)
	{
		DCDetermineRemovables detState = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;

		DCCube cube = GameScene.GetCubeFromGameTile(pGameTile, (int) CubeLayer.OBJECTIVE_LAYER) as DCCube;
		
		DCBlocker cage = DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile);
		if(cage != null && cage.Level > 0)
		{
			return;
		}
		
		
		if(cube != null)
		{
			if(!detState.OriginalCluster.IsInCluster(pGameTile) && pGameTile != gameScene.PickedGameTile && pGameTile != gameScene.TileToSwap)
			{
				CheckForBlastParticles(cube, (int)pGameTile.X, -(int)pGameTile.Y);
			}
			
			if(detState.IsColorBomb == false)
			{
				object cubeParticleId = null;
				try
				{
					// Enum.Parse throws when there is no particle named for this cube type. The
					// empty catch lets such cubes be collected without a particle.
					cubeParticleId = System.Enum.Parse(typeof(ParticleData.ParticleType), "Collect_Cube" + cube.Type);
				
					if(cubeParticleId != null)
						ParticleManager.Instance.PlayParticle((ParticleData.ParticleType)((int)cubeParticleId), (int)pGameTile.X, -(int)pGameTile.Y, gameScene.BoardYOffset, null);
				}
				catch (System.Exception)
				{
					
				}
			}
			else if (cube.CubeStatusProperty == CubeStatus.Normal)
			{
				ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, (int)pGameTile.X, -(int)pGameTile.Y, gameScene.BoardYOffset, null);
			}
			
			
			Tile tile = GameScene.GetTileFromObject(pGameTile.UserData);
			collectibleHelper.TrackCollectionOfTileWithCube(cube);
			
			CollectCubeResource(cube);
			
			// Objective cubes are despawned at once and animated toward the HUD. Other cubes
			// finish their kill animation first.
			if (gameScene.CollectibleHelper.IsCubeAnObjective(cube))
			{
				cube.TriggerKill(false, null, null);
				gameScene.DespawnCube(cube.transform, tile, (int) CubeLayer.OBJECTIVE_LAYER);
				AnimateCubeCollection(pGameTile, cube);
			}
			else
			{
				cube.TriggerKill(true,
				                 delegate() {
									// The slot is cleared only if it still holds this cube, so a
									// cube spawned there meanwhile, such as a scheduled bomb, is
									// not removed.
									if (tile.GetObject((int)CubeLayer.OBJECTIVE_LAYER) == cube.transform)
									{
				                 		tile.SetObject(null, (int)CubeLayer.OBJECTIVE_LAYER);
									}
								 }, 
				                 delegate() { gameScene.DespawnCube(cube.transform, tile, (int) CubeLayer.OBJECTIVE_LAYER); }
				                 );
			}
		}
	}
	
	/// <summary>
	/// Only cube type 12 raises a tracker counter. Every other type does nothing.
	/// </summary>
	private void CollectCubeResource(DCCube dcCube)
	{
		switch (dcCube.Type)
		{
			case 12: 
				DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromObjectives++; 
				break;
		}
	}

	private void CollectCubesAndTilesFromCluster(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}

		ClusterMatch<Transform> match = determiner.OriginalCluster;
		if (match == null) {return;}
		
		// One random tap sound per entry, and only when the cluster is non-empty.
		if (match.Count > 0 && !didPlayCubeSfx)
		{
			DCSoundManager.GetInstance().PlayRandomCubeTap();
			didPlayCubeSfx = true;
		}

		for(int i=0; i<match.Count; i++)
		{
			GameTile<Transform> gameTile = match.GetTileAt (i);
			CollectCubeAndTile(gameTile, true);
		}
	}

	/// <summary>
	/// Like CollectCubesFromBombs, but it handles only BombAffected, not the recheck or eel sets.
	/// </summary>
	private void CollectCubesFromBombsGachaponStyle(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}

		bool cageBroken = false;
		HashSet<GameTile<Transform>> affected = determiner.BombAffected;
		foreach(GameTile<Transform> node in affected)
		{
			if (collectibleHelper.CollectAsObjectiveTileFromBombBlast(node, ref accumulatedScore))
			{
				cageBroken = true;
				didBreakATile = true;
			}
			
			CollectCubeAndTile(node);
		}
		
		if (cageBroken && !didPlayTileSfx)
		{
			didPlayTileSfx = true;
			DCSoundManager.GetInstance().PlaySfx("TileObstacleBlast", true, 0f);
		}	
	}

	/// <summary>
	/// For each bomb-affected, recheck and eel target tile, collects objective tile levels (except
	/// on eel tiles) and then the tile's cube through CollectCubeAndTile, all as non-cluster hits.
	/// </summary>
	private void CollectCubesFromBombs(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}

		bool cageBroken = false;
		HashSet<GameTile<Transform>> affected = determiner.BombAffected;
		foreach(GameTile<Transform> node in affected)
		{
			if (collectibleHelper.CollectAsObjectiveTileFromBombBlast(node, ref accumulatedScore))
			{
				cageBroken = true;
				didBreakATile = true;
			}
			
			CollectCubeAndTile(node);
		}
			
		// Objective scores from the recheck set go into this local variable, so they do not reach
		// accumulatedScore.
		int scoreAccumulated = 0;
		affected = determiner.RecheckHashBombAndMatch;
		foreach(GameTile<Transform> node in affected)
		{
			if (collectibleHelper.CollectAsObjectiveTileFromBombBlast(node, ref scoreAccumulated))
			{
				cageBroken = true;
				didBreakATile = true;
			}
			
			CollectCubeAndTile(node);
		}

		affected = determiner.EelTargetCubes;
		foreach(GameTile<Transform> node in affected)
		{
			CollectCubeAndTile(node, false, true);
		}
		
		if (cageBroken && !didPlayTileSfx)
		{
			didPlayTileSfx = true;
			DCSoundManager.GetInstance().PlaySfx("TileObstacleBlast", true, 0f);
		}
	}
	
	/// <summary>
	/// For each tile around the cluster, damages a cage if it breaks from the combine radius. The
	/// tile's objective level is collected only if the tile had no cage when the loop reached it,
	/// so a cage broken here does not also yield the tile on the same move.
	/// </summary>
	private void ProcessClusterRadius(DCDetermineRemovables determiner)
	{
		if (determiner == null) {return;}

		List<GameTile<Transform>> affected = determiner.ClusterRadius;
		
		foreach (GameTile<Transform> node in affected)
		{
			DCTile tile = (DCTile)GameScene.GetTileFromObject(node.UserData);
			DCBlocker cage = DiggyCubesGameScene.GetBlockerFromGameTile(node);
			
			bool doCageBreaking = cage == null;
			if (DoesCageBreakFromRadius(cage))
			{
				TryToBreakCage(node, cage);
			}
			
			if (doCageBreaking)
			{
				if (collectibleHelper.CollectAsObjectiveTileFromClusterRadius(tile, node, ref accumulatedScore))
				{
					didBreakATile = true;
					if (!didPlayTileSfx)
					{
						didPlayTileSfx = true;
						DCSoundManager.GetInstance().PlaySfx("TileObstacleBlast", true, 0f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Collects one tile's cage, levels and cube. Tiles that are not normal are skipped. On a caged
	/// tile, only the cage is damaged: combine rules apply from the cluster and blast rules
	/// otherwise. Its cube stays, with its bubble hidden. On an uncaged tile, levels are collected
	/// (repeatedly under a gachapon, once from the cluster, not here for bomb hits). The cube is
	/// then killed, mana charges are counted, and any scheduled bomb is spawned in its place.
	/// </summary>
	private void CollectCubeAndTile(GameTile<Transform> pGameTile, bool fromCluster = false, bool fromEel = false)
	{
		int im = 0;
		DCDetermineRemovables detState = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;
		if (!gameScene.IsTileNormal(pGameTile)) {return;}
		
		DCBlocker cage = DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile);
		DCCube cube = GameScene.GetCubeFromGameTile(pGameTile, (int) CubeLayer.OBJECTIVE_LAYER) as DCCube;
		
		// Whether a cage was present is captured before breaking it. A tile whose cage breaks now
		// is still treated as caged for the rest of this call.
		bool doCageBreaking = cage == null;
		
		
		if (DoesCageBreakFromCombine(cage, fromCluster) || DoesCageBreakFromBlast(cage, fromCluster))
		{
			TryToBreakCage(pGameTile, cage);
		}
		
		if (doCageBreaking)
		{
			bool collectCube = cube == null ? false : gameScene.CollectibleHelper.IsCubeAnObjective(cube);
			Tile tile = GameScene.GetTileFromObject(pGameTile.UserData);
			
			if(tile is DCTile)
			{
				DCTile dcTile = tile as DCTile;
				if (dcTile.Level > 0 && !didPlayTileSfx)
				{
					didPlayTileSfx = true;
					DCSoundManager.GetInstance().PlaySfx("TileObstacleBlast", true, 0f);
				}
			}

			// Do N times -- so collect ALL N charges on tile
			if (detState.gachaponActivated) {
				DCTile dcTile = tile as DCTile;
				for (int a = 0 ; a < gameScene.usedGachaponView.Gachapon.GetCurrentActionModifier() ; ++a){
					if (dcTile.Level > 0) {
						im += dcTile.ScorePerLevel;
					}
					if (collectibleHelper.CollectAsObjectiveTileFromMatch(tile, ref accumulatedScore))
					{
						didBreakATile = true;
					}
				}
			}
			else if (fromCluster)
			{
				DCTile dcTile = tile as DCTile;
				if (dcTile.Level > 0)
				{
					im += dcTile.ScorePerLevel;
				}
				
				if (collectibleHelper.CollectAsObjectiveTileFromMatch(tile, ref accumulatedScore))
				{
					didBreakATile = true;
				}
			}
			
			if(cube != null)
			{
				int cubeTypeIfNotBomb = cube.Type;
				
				
				// A bomb cube outside the original cluster was set off by a blast, so it explodes.
				if(!detState.OriginalCluster.IsInCluster(pGameTile))
				{
					CheckForBlastParticles(cube, (int)pGameTile.X, -(int)pGameTile.Y);
				}
				
				if (cube.CubeStatusProperty == CubeStatus.Normal && !fromCluster)
				{
					// We play particle when non-bomb cubes are swapped with bombs or affected by bomb blast
					// We do not play the particle when the cubes are part of the cluster
					ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, (int)pGameTile.X, -(int)pGameTile.Y, gameScene.BoardYOffset, null);
				}

				// CHARGE UP  ==================
				if (!detState.gachaponActivated) {
					// A charge needs all of the following: no gachapon in use, the game not over,
					// charged bombs enabled, and a pet. Each qualifying cube adds one charge and
					// plays a charge-up particle.
					if (!gameScene.IsEndOfGame()) {
						if(gameScene.DCLevelDataProperty.isChargedBombEnabled) {
							if (gameScene.HasAPet) {
								// increment charge count
								totalCharges++;
								detState.gachaponActivated = false;
								// Charging Up ParticleFX
								if (pGameTile != null) {
									ParticleManager.Instance.PlayGachaponChargeUpParticleFromTile(pGameTile,gameScene,cube.Type);
								}
							}
						}

					}
				}
				// ======================================

				collectibleHelper.TrackCollectionOfTileWithCube(cube);
				if(fromCluster || (!fromCluster && !detState.RecheckHashBombAndMatch.Contains(pGameTile)))
				{
					im += cube.Score;
				}

				CollectCubeResource(cube);
				
				if (collectCube)
				{
					cube.TriggerKill(true, null, null);
					gameScene.DespawnCube(cube.transform, tile, (int) CubeLayer.OBJECTIVE_LAYER);
					AnimateCubeCollection(pGameTile, cube);
				}
				else
				{
					cube.TriggerKill(true,
						             delegate() {
						if (tile.GetObject((int)CubeLayer.OBJECTIVE_LAYER) == cube.transform)
						{
							tile.SetObject(null, (int)CubeLayer.OBJECTIVE_LAYER);
						}
					},
					
						             delegate() { gameScene.DespawnCube(cube.transform, tile, (int) CubeLayer.OBJECTIVE_LAYER); }
					             );
				}
				
				if(scheduledBombCreator != null && scheduledBombCreator.ContainsKey(pGameTile))
				{
					// The new bomb uses the type of the cube just removed, taken before the kill,
					// and is set to the scheduled status. Only bombs made from cluster cubes earn
					// the conversion bonus. For example, a color bomb adds 250.
					Transform blastcube = gameScene.spawnCube(gameScene.GetCubePrefabOfType(cubeTypeIfNotBomb).transform, pGameTile, pGameTile.UserData.position, false, 0.3f, 0f);
					DCCube blastCubeComponent = blastcube.gameObject.GetComponent<DCCube>();
					blastCubeComponent.SetCubeStatus(scheduledBombCreator[pGameTile]);
					if(fromCluster)
					{
						switch(blastCubeComponent.CubeStatusProperty)
						{
						case CubeStatus.BombLineHorizontal:
						case CubeStatus.BombLineVertical:
							convertedToBombScore += 100;
							break;
						case CubeStatus.BombColor:
							convertedToBombScore += 250;
							break;
						case CubeStatus.BombArea:
							convertedToBombScore += 150;
							break;
						}
					}
					
					blastCubeComponent.AnimateBackToNormal();
				}
			}
		}
		else
		{
			// A caged tile keeps its cube. A bomb-related gachapon turns that cube back into a
			// normal one.
			if (cube != null)
			{
				if(gameScene.usedGachaponView.Gachapon != null && gameScene.usedGachaponView.Gachapon.IsActionBombRelated())
				{
					cube.SetCubeStatus(CubeStatus.Normal);
					cube.AnimateBackToNormal();
				}
				
				cube.HideBubble();
			}
			
		}

	}
	
	/// <summary>
	/// Combine breaks apply only to cluster tiles, blast breaks only to other tiles, and a null
	/// cage breaks from neither.
	/// </summary>
	private bool DoesCageBreakFromCombine(DCBlocker cage, bool fromCluster)
	{
		if (cage == null)
			return false;
		
		return fromCluster && cage.BreakableByCombine;
	}
	
	private bool DoesCageBreakFromBlast(DCBlocker cage, bool fromCluster)
	{
		if (cage == null)
			return false;
		
		return !fromCluster && cage.BreakableByBlast;
	}
	
	private bool DoesCageBreakFromRadius(DCBlocker cage)
	{
		return cage != null && cage.BreakableByCombineRadius;
	}
	
	/// <summary>
	/// Damages a cage once and adds the score that UpdateBlocker returns. A null cage returns true.
	/// When the level drops to zero or below, the cage is killed, its objective is tracked, the HUD
	/// is updated and the method returns true. A surviving multiplying cage is passed to
	/// MultiplyingBlockers.RemoveObstacle, and the method returns false. Any multiplying cage also
	/// sets the static isAMultiplyingBlockerBroken flag.
	/// </summary>
	private bool TryToBreakCage(GameTile<Transform> gameTile, DCBlocker cage)
	{
		if (cage == null)
		{
			return true;
		}

		int score = gameScene.UpdateBlocker(gameTile, false);
		accumulatedScore += score;

		if (cage.IsMultiplying)
		{
			DCBlocker.isAMultiplyingBlockerBroken = true;
		}

		if (cage.Level <= 0)
		{
			cage.Kill();
			gameScene.UpdateBlocker(gameTile, true);
			gameScene.DCGameStats.TrackTileObjectives(cage.ObjectiveIdProperty.ToString(), 1);
			gameScene.UGuiHUD.UpdateObjectives();
			return true;
		}
		else if (cage.IsMultiplying)
		{
			gameScene.MultiplyingBlockers.RemoveObstacle(gameTile);
			return false;
		}

		return false;
	}

	/// <summary>
	/// Only bomb cubes, meaning any status other than Normal, explode. The return value tells
	/// whether an explosion was triggered.
	/// </summary>
	private bool CheckForBlastParticles(DCCube cube, int gridX, int gridY)
	{
		if(cube.CubeStatusProperty == CubeStatus.Normal)
		{
			return false;
		}

		cube.TriggerExplosion(gridX, gridY);

		return true;
	}

	/// <summary>
	/// Counts the objective, then updates the HUD objectives when the swim-to-HUD animation
	/// finishes.
	/// </summary>
	private void AnimateCubeCollection(GameTile<Transform> pGameTile, Cube pCube)
	{
		objectiveCollected++;
		gameScene.UGuiHUD.PlaySwimToHudAnimation(pGameTile.UserData.position, pCube.gameObject, true,
		                                         delegate() { gameScene.UGuiHUD.UpdateObjectives(); });
	}

	/// <summary>
	/// Adds the cluster, bomb, eel and counting parts into accumulatedScore, records the total and
	/// shows it. The popup starts at the camera's x and y (z = 1). It moves to the picked tile if
	/// that tile is in the cluster, or else to the swapped tile.
	/// </summary>
	private void CalculateTotalScore(DCDetermineRemovables determiner)
	{
		if (gameScene.DCGameStats.Score == 0)
		{
			animatedStars = 0;
		}
		
		CalculateScoreFromClusterMatch(determiner);
		CalculateScoreFromBombBlast(determiner);
		CalculateScoreFromEel(determiner);
		CalculateAvgCubesOnCollect(determiner);

		gameScene.DCGameStats.TrackScore(accumulatedScore);
		gameScene.UGuiHUD.UpdateScore(gameScene.DCGameStats.Score);
		
		GameTile<Transform> gameTile = gameScene.TargetTile;

		if (gameTile == null)
		{
			gameTile = gameScene.DCGameBoardProperty[Mathf.FloorToInt(gameScene.BoardWidth/2), Mathf.FloorToInt(gameScene.BoardHeight/2)];
		}
		
		Vector3 pos = new Vector3(gameScene.MainCamera.transform.position.x, gameScene.MainCamera.transform.position.y, 1);
		
		Tile popFromTile = null;
		
		if (determiner.OriginalCluster.IsInCluster(gameScene.PickedGameTile))
		{
			
			popFromTile = GameScene.GetTileFromObject(gameScene.PickedGameTile.UserData);
			
		}
		else if (determiner.OriginalCluster.IsInCluster(gameScene.TileToSwap))
		{
			
			popFromTile = GameScene.GetTileFromObject(gameScene.TileToSwap.UserData);
		}
		
		if (popFromTile != null)
		{
			
			pos = popFromTile.transform.position;
		}
		
		gameScene.UGuiHUD.AnimateScore(pos, accumulatedScore.ToString());
	}
	
	/// <summary>
	/// Under a gachapon, each cluster tile is worth 50. Otherwise, 3 tiles give 150, 4 give 300 and
	/// 5 or more give 500. Each base also gets that many times the passive cube bonus (capped at
	/// 5), and every tile beyond 5 adds 50 plus the bonus. For example, 7 tiles with a bonus of 10
	/// give 550 + 100 + 20 = 670. Fewer than 3 tiles add nothing.
	/// </summary>
	private void CalculateScoreFromClusterMatch(DCDetermineRemovables determiner)
	{
		if (determiner.OriginalCluster == null) {return;}

		int count = determiner.OriginalCluster.Count;

		if (determiner.gachaponActivated) {
			accumulatedScore += count * 50;
		} else {
			int extraMatches = Mathf.Clamp (count - 5, 0, gameScene.BoardWidth * gameScene.BoardHeight);
			int baseScore = 0;
			int magnificationsCube = gameScene.GetPassiveGachaponCubeScoreBonus();

			if (count == 3)
			{
				baseScore = 150;
				baseScore += 3*magnificationsCube;
			}
			else if (count == 4)
			{
				baseScore = 300;
				baseScore += 4*magnificationsCube;
			}
			else if (count >= 5)
			{
				baseScore = 500;
				baseScore += 5*magnificationsCube;
			}
			else
			{
				baseScore = 0;
			}

			int total = baseScore + (extraMatches * 50) + (extraMatches*magnificationsCube);		// Magnify EXTRAS too :)
			if (baseScore == 0) {return;}	// No Score added ...

			accumulatedScore += total;
		}
	}
	
	private void CalculateScoreFromBombBlast(DCDetermineRemovables determiner)
	{
		// The conversion bonus is added even when no tile was hit by a bomb.
		accumulatedScore += convertedToBombScore;
		
		if (determiner.BombAffected == null) {return;}
		if (determiner.BombAffected.Count<=0){ return;};
		
		accumulatedScore += determiner.BombCreationScore + determiner.BombExplosionScore;
		// Each cube hit by a bomb blast, not counting the bombs themselves, is worth 50.
		accumulatedScore += determiner.GetBombAffectedCubesExcludingTheBombs * 50;
	}
	
	private void CalculateScoreFromEel(DCDetermineRemovables determiner)
	{
		if (determiner.EelTargetCubes == null) {return;}
		
		// Each eel target is worth a flat 100.
		accumulatedScore += determiner.EelTargetCubes.Count*100;
	}

	/// <summary>
	/// Adds the radius and bomb-hit counts to the scene's running total of collected cubes and
	/// counts one more collection.
	/// </summary>
	private void CalculateAvgCubesOnCollect(DCDetermineRemovables determiner)
	{
		int clusterRadiusCount = determiner.ClusterRadius.Count;
		int bombsAffected = determiner.BombAffected.Count;
		gameScene.totalCubesOnCollect += clusterRadiusCount + bombsAffected;
		gameScene.collectionCount++;
	}
}
