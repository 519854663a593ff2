/*
 * Opens the option screen as an in-game pause, and returns to WaitForUserInput once the static
 * IS_DISPLAYED flag is false.
 */
using Holoville.HOTween.Core;
using UnityEngine;

public class DCPauseState : DCBaseState
{
	public static bool IS_DISPLAYED = false;

	public DCPauseState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }
		
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		var optionScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("OptionScreen") as uOptionScreen;
		// The option screen is configured only if it is already loaded, but Show is called either
		// way.
		if (optionScreen != null) {
			optionScreen.FlagInGame();
			optionScreen.SetScreenToOpen("InGameHUD");
		}
		uGUIScreenManager.GetInstance().Show("OptionScreen");
	}

	public override GameFlow.State OnUpdate() {
		if (!IS_DISPLAYED) {
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
		}

		return GetGameFlow().CurrentState;
	}

	public override void OnExit()
	{
		var optionScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("OptionScreen") as uOptionScreen;
		// When the player is retrying the level from the options, the HUD is not shown again.
		bool isRetryingLevel = optionScreen != null && optionScreen.IsRetryingLevel;
		if (!isRetryingLevel) {
			uGUIScreenManager.GetInstance().Show("InGameHUD");
		}
	}
}
