/*
 * Pauses play for the roulette that can grant extra moves: it shows the pre-roulette screen and
 * waits until the roulette reports completion. If moves then remain, play resumes, with particles
 * resumed and the moves counter blinking at 5 or fewer. If none remain, the state leads to
 * EndGame.
 */
using Holoville.HOTween.Core;
using UnityEngine;

public class DCRouletteState : DCBaseState
{
	public DCRouletteState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {		
		    }
		
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		ParticleManager.Instance.PauseParticles();

		gameScene.Tutorial_System.EndTutorial();

		uGUIScreenManager.GetInstance().Show("Pre-Roulette Screen");
		AnalyticsManager.GetInstance().GetAnalytics().DCSelectAddMove();
	}

	public override GameFlow.State OnUpdate() {

		if (gameScene.URouletteScreen.isRouletteScreenComplete)
		{
			if (gameScene.GetRemainingMoves() > 0)
			{
				DiggyCubesGameScene.loseFromCheats	= false;
				// Moves were won, resume now
				ParticleManager.Instance.ResumeParticles();
				if (gameScene.GetRemainingMoves() <= 5)
				{
					gameScene.UGuiHUD.PlayBlinkingMoves(gameScene.GetRemainingMoves());
				}

				return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
				
			}
			else
			{
				// Particles stay paused on this path.
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
			}
		}

		return GetGameFlow().CurrentState;
		
	}
}
