/// <summary>
/// Swaps back two cubes whose swap made no combination; no move is used.
/// </summary>
public class DCUndoSwapState : DCBaseState
{
    public DCUndoSwapState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        gameScene.SwapCubes(gameScene.TileToSwap, gameScene.PickedGameTile);
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.CheckIfCubesAreMoving())
        {
            return GetGameFlow().CurrentState;
        }

        gameScene.ResetTilesInteracted();
        gameScene.ResetSwapTiles();

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
    }
}
