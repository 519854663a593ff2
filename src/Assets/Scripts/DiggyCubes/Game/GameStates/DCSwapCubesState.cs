/// <summary>
/// Swaps the picked cube with the cube to swap and waits for the cubes to arrive.
/// </summary>
public class DCSwapCubesState : DCBaseState
{
    public DCSwapCubesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        gameScene.SwapCubes(gameScene.PickedGameTile, gameScene.TileToSwap);
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.CheckIfCubesAreMoving())
        {
            return GetGameFlow().CurrentState;
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
    }
}
