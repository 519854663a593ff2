/*
 * Waits while the player picks a target for a gachapon, and returns to WaitForUserInput once the
 * gachapon view raises EndSelectState. During a forced-gacha tutorial step it checks each board
 * tap against the tile the tutorial expects. It clears a wrong pick and notifies the tutorial when
 * the right tile is chosen.
 */
using UnityEngine;

public class DCGachaSelectTargetState : DCBaseState {

	/// <summary>
	/// Reset in OnEnter and set on a press, so the tutorial check needs a press made during this
	/// visit, not just a tile picked earlier.
	/// </summary>
	private bool didInput;

	public DCGachaSelectTargetState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}
	
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		didInput = false;
	}

	private void StopSelectionAnimation()
	{
		gameScene.usedGachaponView.EndSelection();
	}

	public override GameFlow.State OnUpdate() {
		if (gameScene.usedGachaponView.EndSelectState) {
			// The flag is consumed here so the next visit does not leave at once.
			gameScene.usedGachaponView.EndSelectState = false;
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
		}

		bool hasTapHappenedOnBoard = CheckForBoardTap();
		if (didInput && hasTapHappenedOnBoard && gameScene.Tutorial_System.IsInTutorial && gameScene.Tutorial_System.ForceUseGacha)
		{
			if (!gameScene.Tutorial_System.IsPickedTile((int)gameScene.PickedGameTile.X, (int)gameScene.PickedGameTile.Y))
			{
				ResetTilesInteracted();
				return GetGameFlow().CurrentState;
			}

			gameScene.Tutorial_System.OnGachaUsed();
		}

		return GetGameFlow().CurrentState;
	}

	private bool CheckForBoardTap()
	{
		bool inputPressed = DCInputManager.GetInstance().GetInputPressed();
		bool inputReleased = DCInputManager.GetInstance().GetInputReleased();

		if (inputPressed)
		{
			// Flag that an input has been made by the player
			didInput		= true;

			Vector2 tileIndex = DCInputManager.GetInstance().GetGameTileIndex();
			// A negative index means the press landed off the board; any existing pick is kept.
			if (tileIndex.x >= 0 && tileIndex.y >= 0) {
				GameTile<Transform> gameTile = gameScene.DCGameBoardProperty[(int)tileIndex.x, (int)tileIndex.y];
				if (gameTile != null) {
					var dcTile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData) as DCTile;
					if (dcTile.IsBlank) {
						return false;
					}
					gameScene.SetPickedTile((int)gameTile.X, (int)gameTile.Y);
				} else return false;
			}
		}

		// Returns true whenever a tile is picked, including one picked on an earlier frame. Only a
		// release with no pick clears the tiles and the hold time.
		if (gameScene.PickedGameTile != null)
		{
			return true;
		}

		if (inputReleased) 
		{
			ResetTilesInteracted();
			DCInputManager.GetInstance().ResetHoldTime();
		}
			
		return false;
	}

	private void ResetTilesInteracted() {
		GetGameScene().ResetPickedTile();
		GetGameScene().ResetTileToSwap();
	}
}
