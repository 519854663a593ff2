/*
 * Shows the level briefing ribbon once per handler instance and moves the flow to
 * WaitForUserInput. The first entry sets the analytics screen type, counts a play of the selected
 * level and shows the ribbon. Later entries skip all of that, but allowTransition stays true, so
 * they still move on at once.
 */
using UnityEngine;

public class DCBriefingState : DCBaseState
{
    IngameBriefingScreen briefingUI = null;

    bool allowTransition = false;
    bool wasDisplayed = false;
    public bool WasDisplayed
    {
        get
        {
            return wasDisplayed;
        }
    }

    public DCBriefingState( DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId ) :
        base( flow, scene, stateId )
    {
        wasDisplayed = false;
    }

    public override void OnEnter( GameFlow.State fromState )
    {
		base.OnEnter( fromState );

        if( !wasDisplayed )
        {
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.GameScreen;

            UserProgressHandler.GetInstance().Controller.IncreaseLevelPlayCount( PlayerProfile.GetInstance().SelectedLevel );

            gameScene.UGuiHUD.BriefingRibbon.Show( OnBriefingUIExit );

            // This is set right after Show, so the next update leaves without waiting for the
            // ribbon to close. OnBriefingUIExit does nothing.
            allowTransition = true;

            wasDisplayed = true;
        }
    }

    public override GameFlow.State OnUpdate()
    {

        // Until a first entry has shown the briefing, the flow stays in this state.
        if( allowTransition )
        {
            return GetGameFlow().GetState( DiggyCubesFlow.GameState.WaitForUserInput );
        }

        return GetGameFlow().CurrentState;
    }

    private void OnBriefingUIExit()
    {
    }

    private void PlayStartCommendation()
    {
        CommendationManager.CommendationType commendType = CommendationManager.CommendationType.StartGame;
        gameScene.CommendationMngr.PlayCommendation(commendType, null, null, null);
    }

    public override void Dispose()
    {
        briefingUI = null;

        base.Dispose();
    }
}
