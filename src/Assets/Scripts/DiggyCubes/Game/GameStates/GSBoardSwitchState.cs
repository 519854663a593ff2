/*
 * Decides whether play moves on to the next board of the level or ends the level. On entry it
 * looks for a required target tile not yet collected. If none is left, the game isn't over and
 * another board follows, it starts a three-second tween timer and then the board switch animation.
 * OnUpdate waits for both the delay and the animation, then sends the flow to LoadBoard,
 * TriggerBombs or EndGame.
 */
using UnityEngine;

public class DCBoardSwitchState : DCBaseState
{
    const int BOARD_EDGE = 18;
    private Vector3 gameBoardPos;
    private bool doesBoardHaveRequiredTile = false;

    /// <summary>
    /// This is true from OnEnter until the timer callback fires. It covers the delay before
    /// BoardSwitchAnimation reports IsBoardMoving, so OnUpdate doesn't leave early.
    /// </summary>
    private bool fishIsMoving = false;

    public DCBoardSwitchState( DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId ) :
        base( flow, scene, stateId )
    {
    }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        doesBoardHaveRequiredTile = BoardHasRequiredUncollectedTile();

        fishIsMoving = false;
        // For example, BoardIndex 1 with 3 boards gives 2 < 3, so a next board exists. At
        // BoardIndex 2 the test is 3 < 3, which means this is the last board.
        if (!gameScene.IsEndOfGame() && !doesBoardHaveRequiredTile && gameScene.BoardIndex + 1 < gameScene.LevelBoards.Count)
        {
            fishIsMoving = true;
            AnimateBoardOut();
        }
    }

    public override GameFlow.State OnUpdate()
    {
        bool boardMoving = gameScene.BoardSwitchAnimation.IsBoardMoving;

        if (!fishIsMoving && !boardMoving)
        {
            // On the last board or at game over, a won level goes straight to TriggerBombs.
            // Otherwise the state waits for the star animation before going to EndGame.
            if(gameScene.IsEndOfGame() || gameScene.BoardIndex+1 >= gameScene.LevelBoards.Count)
            {
                //Check Level Won
                if (gameScene.IsLevelWon())
                {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
                }

                //Wait for star to finish animating
                if (gameScene.UGuiHUD.IsStarUpAnimating)
                {
                    return GetGameFlow().CurrentState;
                }

                return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
            }
            if (!doesBoardHaveRequiredTile)
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.LoadBoard);
        }

        return GetGameFlow().CurrentState;
    }

    /// <summary>
    /// This scans every tile and returns true at the first target tile that is required and not yet
    /// collected.
    /// </summary>
    private bool BoardHasRequiredUncollectedTile()
    {
        foreach (GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
        {
            DCTile dcTile = (DCTile)GameScene.GetTileFromObject(gameTile.UserData);

            if (dcTile is DCTargetObjectTile)
            {
                DCTargetObjectTile targetObjTile = dcTile as DCTargetObjectTile;
                if (targetObjTile != null && targetObjTile.IsCollectibleRequired && !targetObjTile.IsCollected)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void AnimateBoardOut()
    {
        APLHOTweenTimer tweenTimer = new APLHOTweenTimer();
        tweenTimer.Start(3.0f, CommenceBoardAnimation);
    }

    /// <summary>
    /// The flag is cleared before the animation starts, and the animation's own IsBoardMoving then
    /// keeps OnUpdate waiting.
    /// </summary>
    private void CommenceBoardAnimation()
    {
        fishIsMoving = false;
        gameScene.BoardSwitchAnimation.CommenceBoardSwitch();
    }
}
