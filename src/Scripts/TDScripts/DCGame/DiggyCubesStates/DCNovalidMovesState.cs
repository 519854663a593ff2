/*
 * Shows the no-valid-moves popup and holds until its show callback fires, then moves to EndGame on
 * the next update.
 */
using Holoville.HOTween.Core;
using UnityEngine;

public class DCNovalidMovesState : DCBaseState {

	bool popUpAnimationComplete;

	public DCNovalidMovesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		// Reset on each entry so the flag reflects only this visit's popup.
		popUpAnimationComplete = false;

		gameScene.GetNovalidMoves.Show(delegate() {
			popUpAnimationComplete = true;
		});
	}

	public override GameFlow.State OnUpdate() {
		if (!popUpAnimationComplete) {
			return GetGameFlow().CurrentState;
		}

		return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);

	}

	public override void OnExit()
	{
	}

	public override void Dispose() {
		base.Dispose();
	}
}
