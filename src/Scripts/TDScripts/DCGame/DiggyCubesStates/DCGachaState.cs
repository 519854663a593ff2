/*
 * Records the state it was entered from and, on its first update, passes straight to
 * GachaExecuteAction.
 */
using UnityEngine;

public class DCGachaState : DCBaseState {
	
	// State from which gacha was used
	private GameFlow.State previousState;

	public DCGachaState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}
	
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		previousState = fromState;
	}

	public override GameFlow.State OnUpdate() {

		return GetGameFlow().GetState(DiggyCubesFlow.GameState.GachaExecuteAction);
	}
}
