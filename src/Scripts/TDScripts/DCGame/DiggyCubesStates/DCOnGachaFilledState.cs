/*
 * Passes straight to SpawnCubes on its first update and does nothing else.
 */
using UnityEngine;

public class DCOnGachaFilledState : DCBaseState {

	public DCOnGachaFilledState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}

	public override GameFlow.State OnUpdate() {
        return GetGameFlow().GetState(DiggyCubesFlow.GameState.SpawnCubes);
    }
}
