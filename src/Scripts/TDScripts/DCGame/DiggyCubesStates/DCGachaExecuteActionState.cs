/*
 * Applies the effect of the gachapon the player just used and picks the state that runs next.
 * OnEnter defaults the next state to WaitForUserInput, then GachaponActionBaby switches on the
 * gachapon's action. Collect actions prune, extend or replace the gachapon's target list and route
 * to DetermineRemovables, transform actions change the status of each target cube, and
 * ForceShuffle routes to Shuffle. The use animation starts in the same call. OnUpdate holds this
 * state until the view reports the animation done, then empties the gachapon's charge, refreshes
 * the HUD charge fills and returns the chosen state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DCGachaExecuteActionState : DCBaseState {
	
	DCGachapon gameSceneGachapon;
	/// <summary>
	/// The state handed back once the animation ends; cases that do not set it keep the default
	/// from OnEnter.
	/// </summary>
	GameFlow.State returnState;

	public DCGachaExecuteActionState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}
	
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

        // This must be set before GachaponActionBaby, so that Custom, FullCollect, IncreaseScore
        // and the transform-to-bomb cases, which assign nothing, return to player input.
        returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);

		gameSceneGachapon = gameScene.usedGachaponView.Gachapon;
		GachaponActionBaby();
		gameScene.usedGachaponView.PlayAnimation();
		gameScene.gachaponUseCounter++;
		DCActivityFeedHelper.GetInstance().GachaFirstTimeUse();
	}

	/// <summary>
	/// Drops targets whose tile is not a DCTile or is blank. Indices are pushed in ascending order
	/// and popped highest first, so each RemoveAt leaves the lower indices valid: for targets [A,
	/// blank, C, blank] it removes index 3 and then 1, leaving [A, C].
	/// </summary>
	private void RemoveIllegalTileTargets() {
		var destroyIndices = new Stack<int>();
		for (int i = 0; i < gameScene.usedGachaponView.Gachapon.targets.Count; i++) {
			GameTile<Transform> gameTile = gameScene.usedGachaponView.Gachapon.targets[i];
			DCTile tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			DCTile oldTile = tile;
			if (oldTile == null || oldTile.IsBlank) {
				destroyIndices.Push(i);
			}
		}
		
		while (destroyIndices.Count > 0) {
			gameScene.usedGachaponView.Gachapon.targets.RemoveAt(destroyIndices.Pop());
		}

	}

	private void GachaponActionBaby() {
		switch (gameSceneGachapon.GachaponActionProperty)
		{
            case GachaponAction.CollectCubes:
                returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;

			// The tile-collecting actions drop unusable tiles first; the cube-only and
			// obstacle-only cases keep their targets as they are.
			case GachaponAction.CollectTiles:
				this.RemoveIllegalTileTargets();
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;
			case GachaponAction.CollectTilesAndCubes:
				this.RemoveIllegalTileTargets();
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;
			case GachaponAction.CollectObstacles:
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;
			case GachaponAction.CollectTilesCubesAndObstacles:
				this.RemoveIllegalTileTargets();
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;
			case GachaponAction.CollectTilesCubesAndObstaclesPlusMove:
				this.RemoveIllegalTileTargets();
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;
			case GachaponAction.Custom:
				break;
			case GachaponAction.ForceShuffle:
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.Shuffle);
				break;
			case GachaponAction.FullCollect:
				break;
			case GachaponAction.IncreaseScore:
				break;

			case GachaponAction.TransformToBombAreaBomb:
				// Each target cube gets its bomb status in place, and the next state stays
				// WaitForUserInput, so nothing is collected here.
				foreach (GameTile<Transform> gameTile in gameSceneGachapon.targets)
				{
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
					dCube.SetCubeStatus(CubeStatus.BombArea);
				}
				break;
			case GachaponAction.TransformToBombColorBomb:
				foreach (GameTile<Transform> gameTile in gameSceneGachapon.targets)
				{
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
					dCube.SetCubeStatus(CubeStatus.BombColor);
				}
				break;
			case GachaponAction.CollectAllCubesOfSameType:
				// The first target picks the cube type, and every board tile, scanned row by row,
				// whose cube has that type is appended to the targets.
				GameTile<Transform> targetedTile = gameSceneGachapon.targets[0];
				var targetedCube = DiggyCubesGameScene.GetCubeFromGameTile(targetedTile, 1) as DCCube;
				var tiles = gameScene.DCGameBoardProperty.AllTilesByRow();
				foreach (GameTile<Transform> gameTile in tiles)
				{
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
					if (dCube != null && targetedCube != null)
					{
						if (dCube.Type == targetedCube.Type)
							gameSceneGachapon.targets.Add(gameTile);
					}
				}
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;
			case GachaponAction.TransformToBombColumnBomb:
				foreach (GameTile<Transform> gameTile in gameSceneGachapon.targets)
				{
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
					dCube.SetCubeStatus(CubeStatus.BombLineVertical);
				}
				break;
			case GachaponAction.TransformToBombCrossBomb:
				foreach (GameTile<Transform> gameTile in gameSceneGachapon.targets)
				{
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
					dCube.SetCubeStatus(CubeStatus.BombCross);
				}
				break;
			case GachaponAction.TransformToBombRowBomb:
				foreach (GameTile<Transform> gameTile in gameSceneGachapon.targets)
				{
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
					dCube.SetCubeStatus(CubeStatus.BombLineHorizontal);
				}
				break;

			case GachaponAction.DestroyTilesOfSameType:
				targetedTile = gameSceneGachapon.targets[0];

				IEnumerable<GameTile<Transform>> gameTiles = gameScene.DCGameBoardProperty.AllTilesByRow();
				foreach (GameTile<Transform> gameTile in gameTiles)
				{
					// Tiles are matched by GameObject name, and the Contains check keeps a tile
					// from being listed twice.
					if (gameTile.UserData.gameObject.name == targetedTile.UserData.gameObject.name && !gameSceneGachapon.targets.Contains(gameTile))
						gameSceneGachapon.targets.Add(gameTile);
				}

				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);

				break;
			case GachaponAction.DestroyAllObstacles:
				gameTiles = gameScene.DCGameBoardProperty.AllTilesByRow();
				foreach (GameTile<Transform> gameTile in gameTiles)
				{
					// Every tile carrying a blocker is appended; the existing targets stay in the
					// list.
					DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
					if (blocker != null)
						gameSceneGachapon.targets.Add(gameTile);
				}
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				break;

			case GachaponAction.TransformToRandomBombAndCollect:
				// Shuffles the indices 0..Count-1 and takes the first min(numberOfTargets, Count),
				// so each pick is a distinct random target. With 6 targets and 2 requested, two
				// random cubes become random basic bombs and the list is replaced by just those
				// two, dropping the other four.
				int numberOfTargets = gameSceneGachapon.GetCurrentNumberOfTargets();

				List<int> indexList = new List<int>();
				for (int i = 0; i < gameSceneGachapon.targets.Count; i++)
				{
					indexList.Add(i);
					GameTile<Transform> currentTargetTile = gameSceneGachapon.targets[i];
				}
				DCGachaponTargettingSystem.Shuffle<int>(indexList);

				List<GameTile<Transform>> tempRandomBombTargets = new List<GameTile<Transform>>();

				for (int i = 0; i < numberOfTargets && i < gameSceneGachapon.targets.Count; i++)
				{
					GameTile<Transform> targetTile = gameSceneGachapon.targets[indexList[i]];
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(targetTile, 1) as DCCube;
					dCube.TurnIntoRandomBasicBomb();
					tempRandomBombTargets.Add(targetTile);
				}

				gameSceneGachapon.targets = tempRandomBombTargets;
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);

				break;
			case GachaponAction.TransformToRandomLineBombAndCollect:
				int numberOfTargetsForLineBomb = gameSceneGachapon.GetCurrentNumberOfTargets();

				List<int> indexList1 = new List<int>();
				for (int i = 0; i < gameSceneGachapon.targets.Count; i++)
				{
					indexList1.Add(i);
					GameTile<Transform> currentTargetTile = gameSceneGachapon.targets[i];
				}
				DCGachaponTargettingSystem.Shuffle<int>(indexList1);

				List<GameTile<Transform>> tempLineBombTargets = new List<GameTile<Transform>>();
				
				for (int i = 0; i < numberOfTargetsForLineBomb && i < gameSceneGachapon.targets.Count; i++)
				{
					GameTile<Transform> targetTile = gameSceneGachapon.targets[indexList1[i]];
					DCCube dCube = DiggyCubesGameScene.GetCubeFromGameTile(targetTile, 1) as DCCube;
					
					// Random.Range with int arguments excludes the maximum, so it yields 0 or 1,
					// and each picked cube gets a vertical or a horizontal line bomb with even
					// odds.
					if (UnityEngine.Random.Range(0,2) % 2 == 0)
					{
						dCube.SetCubeStatus(CubeStatus.BombLineVertical);
					}
					else
					{
						dCube.SetCubeStatus(CubeStatus.BombLineHorizontal);
					}
					tempLineBombTargets.Add(targetTile);
				}
				
				gameSceneGachapon.targets = tempLineBombTargets;
				returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
				
				break;
			default:
				// Reached only for action values not named in the switch; the next state stays
				// WaitForUserInput.
				Debug.LogError("Gachapon action undefined!");
				break;
		}
	}

	public override GameFlow.State OnUpdate() 
	{
        if (gameScene.usedGachaponView.IsAnimationDone)
        {
			// The charge is reset and the fills refreshed in the same frame the state is left, so
			// the HUD shows the emptied meter from then on.
			gameScene.usedGachaponView.Gachapon.ResetCharge();
			gameScene.UGuiHUD.UpdateAllGachaponViewChargeFills();
			return returnState;
		}
		
		return GetGameFlow().CurrentState;
	}
}
