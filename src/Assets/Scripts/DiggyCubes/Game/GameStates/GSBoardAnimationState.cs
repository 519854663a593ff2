/*
 * Holds the flow in BoardAnimation while the scene's advanced board animation plays. It then goes
 * to PauseBoardTutorial if the tutorial system asks for a board pause, and otherwise to
 * ClearRemovables.
 */
using UnityEngine;

public class DCBoardAnimationState : DCBaseState
{
    public DCBoardAnimationState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) :
        base( flow, scene, stateId )
    {
    }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.AdvancedBoardAnimation.IsAnimating)
        {
            return GetGameFlow().CurrentState;
        }

        if (gameScene.Tutorial_System.EnterPauseBoard)
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.PauseBoardTutorial);
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.ClearRemovables);
    }
}
