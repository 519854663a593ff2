/*
 * Shows the out-of-moves popup and waits for the player's choice, which its callbacks record in
 * two flags that OnUpdate polls. Closing leads to EndGame, and a successful purchase of extra
 * moves returns to WaitForUserInput. OnEnter clears both flags and wires the callbacks, and OnExit
 * unhooks them.
 */
using Holoville.HOTween.Core;
using UnityEngine;

public class DCNoMoreMovesState : DCBaseState
{
	private NoMoreMovesUI		noMoreMovesUI;
	private bool willGoToEndScreen;
	private bool willContinueGame;

	public DCNoMoreMovesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		
		noMoreMovesUI				= gameScene.GetNoMoreMovesUI;
		willGoToEndScreen			= false;
		willContinueGame			= false;

		noMoreMovesUI.gameObject.SetActive(true);
		noMoreMovesUI.InitializeDisplayedProgress(gameScene);

		noMoreMovesUI.OnAddMovesCallback	= OnAddMovesClicked;
		noMoreMovesUI.OnCloseCallback		= OnCloseClicked;

		noMoreMovesUI.Show();
	}
	
	public override GameFlow.State OnUpdate() {
		GameFlow.State returnResult		= GetGameFlow().CurrentState;

		// If both flags were set, the end screen wins.
		if (willGoToEndScreen) {
			returnResult					= GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
		} else if (willContinueGame) {
			returnResult					= GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
		}

		return returnResult;
	}

	public override void OnExit()
	{
		// Unhooked so that later clicks on the reused popup do not call into this state.
		noMoreMovesUI.OnAddMovesCallback	= null;
		noMoreMovesUI.OnCloseCallback		= null;
	}
	
	public override void Dispose() {
		noMoreMovesUI = null;
		base.Dispose();
	}

	private void OnAddMovesClicked()
	{
		AnalyticsManager.GetInstance().GetAnalytics().DCSelectAddMove();
		
		CheckPurchaseMoves();
	}
	
	private void OnCloseClicked()
	{
		noMoreMovesUI.Hide();

		noMoreMovesUI.gameObject.SetActive(false);
		willGoToEndScreen = true;
	}

	private void CheckPurchaseMoves()
	{
		int gold = PlayerProfile.GetInstance().GetGold();

		// Buying costs 12 gold and grants 5 moves. With less than 12 gold the popup switches to
		// its get-gold view and the gachapon view's particle emission is turned off.
		if (gold >= 12)
		{
			DCPurchasingHelper.BuyAdditionalMoves(12, delegate(bool success)
			{
				// A failed purchase changes nothing, so the popup stays open.
				if (success)
				{
					OnPurchaseMovesComplete();
					gameScene.usedGachaponView.ToggleEnableEmissionsOfParticles(true);
				}
			});
		}
		else
		{
			Debug.Log("Not enough gold!");
			noMoreMovesUI.ShowGetGold();
			gameScene.usedGachaponView.ToggleEnableEmissionsOfParticles(false);
		}
	}

	private void OnPurchaseMovesComplete()
	{
		gameScene.levelData.movesAvailable += 5;

		UIDataManager.Instance.ChangeValue("MoveConstraint", (gameScene.GetRemainingMoves().ToString()));
		// Blinking stops only when more than 5 moves remain, so a top-up that leaves exactly 5
		// keeps it blinking.
		if (gameScene.GetRemainingMoves() > 5)
		{
			gameScene.UGuiHUD.StopBlinkingMoves();
		}

		noMoreMovesUI.Hide();
		noMoreMovesUI.gameObject.SetActive(false);
		willContinueGame = true;
	}
}
