/// <summary>
/// Holds the board while the tutorial system reports a timeout, then moves on to ClearRemovables.
/// </summary>
public class DCPauseBoardTutorialState : DCBaseState
{
	public DCPauseBoardTutorialState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}

	public override GameFlow.State OnUpdate()
	{
		if (gameScene.Tutorial_System.IsInTimeOut)
		{
			return GetGameFlow().CurrentState;
		}

		return GetGameFlow().GetState(DiggyCubesFlow.GameState.ClearRemovables);
	}
}
