/*
 * Prepares the HUD for a new board and waits for the board to settle. OnEnter pushes the remaining
 * moves to the UI, sets up the HUD only on the first entry, and starts the board-switch animation.
 * OnUpdate moves to DetermineRemovables once no cube is moving and the board has stopped.
 */
using UnityEngine;
using Holoville.HOTween.Core;

public class DCInitializeState : DCBaseState
{
	private bool isDepthCommendationPlaying;
	private bool fromBriefing = true;

	public DCInitializeState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}
	
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
        InitializeIngameUI();

		// True only on the first entry for this instance, so later boards keep the HUD already
		// built.
		if (this.fromBriefing)
		{
			this.fromBriefing = false;

			gameScene.UGuiHUD.CheckProperPosition();
			gameScene.UGuiHUD.HideMainView();
			gameScene.UGuiHUD.BriefingRibbon.Initialize();
			gameScene.UGuiHUD.Initialize();
	
			// Check for whether we should show the game UI right away or not
			if (!TutorialSystem.Instance.HasActiveTutorial || (TutorialSystem.Instance.HasActiveTutorial && TutorialSystem.Instance.ImmediatelyShowUI))
			{
				// Show the Main UI
				gameScene.UGuiHUD.Show();
			}
		}

		isDepthCommendationPlaying 	= false;
		gameScene.BoardSwitchAnimation.CommenceBoardSwitch();
	}
	
	public override GameFlow.State OnUpdate() {

		if (!GetGameScene().CheckIfCubesAreMoving() && !gameScene.BoardSwitchAnimation.IsBoardMoving) {

			// When level is fully loaded
			if (!isDepthCommendationPlaying)
			{
				isDepthCommendationPlaying 	= true;
			}
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
		}
		
		return GetGameFlow().CurrentState;
	}

    private void InitializeIngameUI()
    {
        // Sent as a string, so 25 remaining moves becomes "25".
        UIDataManager.Instance.ChangeValue("MoveConstraint", (string.Empty + gameScene.GetRemainingMoves()));
    }

}
