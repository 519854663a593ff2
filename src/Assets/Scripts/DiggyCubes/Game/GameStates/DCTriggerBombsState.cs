using UnityEngine;

/// <summary>
/// At the end of the level, sets off the bombs and eels left on the board one by one.
/// </summary>
public class DCTriggerBombsState : DCBaseState
{
    private bool firstEnter = true;
    private bool bombIsTriggeredFromGameEnd = false;

    /// <summary>
    /// True until the state is entered for the first time.
    /// </summary>
    public bool FirstEnter
    {
        get { return this.firstEnter; }
    }

    /// <summary>
    /// True once a bomb is set off by the end of the level rather than by the player.
    /// </summary>
    public bool BombIsTriggeredFromGameEnd
    {
        get { return this.bombIsTriggeredFromGameEnd; }
    }

    public DCTriggerBombsState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        this.firstEnter = false;
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.CheckIfCubesAreMoving())
        {
            return GetGameFlow().CurrentState;
        }

        gameScene.ResetTilesInteracted();

        GameTile<Transform> bombTile = gameScene.GetCubesWithBombsAndEels();
        if (bombTile != null)
        {
            this.bombIsTriggeredFromGameEnd = true;
            gameScene.SetPickedTile((int)bombTile.X, (int)bombTile.Y);
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
    }

    public override void Dispose()
    {
        this.firstEnter = true;
        this.bombIsTriggeredFromGameEnd = false;
        base.Dispose();
    }
}
