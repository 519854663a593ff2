/*
 * Wraps up a finished level. On entry it stops particles and the tutorial, then reports usage
 * analytics for each gachapon view that holds a gachapon, and then branches on IsLevelWon. A win
 * marks the level's tutorial entries complete, grants one heart and plays the success music and
 * the win commendation; only when the commendation finishes does it show the results and check for
 * friends to post about. A loss shows the results at once. OnUpdate always returns the current
 * state, so the flow stays here, and Dispose clears the scene's static cheat and compensation
 * flags.
 */
using System;
using UnityEngine;

public class DCEndGameState : DCBaseState
{
	public DCEndGameState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		ParticleManager.Instance.StopAllParticles();

		gameScene.Tutorial_System.EndTutorial();
		gameScene.UGuiHUD.StopBlinkingMoves();

		// Read once so the analytics branch and the presentation branch below agree on the
		// outcome.
		bool isLevelWon = gameScene.IsLevelWon();

		// Analytics
		for (int i = 0; i < gameScene.UGuiHUD.GachaponViewCount(); i++)
		{	
			if (gameScene.UGuiHUD.GetGachaponView(i).Gachapon != null)
			{
				var gachaponView = gameScene.UGuiHUD.GetGachaponView(i);
				AnalyticsManager.GetInstance().GetAnalytics().DCPetActionEvent(gachaponView.Gachapon.GachaponId, gachaponView.NumberOfTimesUsed);
			}
		}

		if (isLevelWon)
		{
			int currentDisplayLevel = PlayerProfile.GetInstance().SelectedLevel;
			// The keys are built from the selected level number: for level 12 they are "12" with
			// "Level_12", then "OnGachaFilledAtLevel12" and "OnTutorialCompleteLevel12".
			TutorialSystem.Instance.SetTutorialComplete(TutorialType.LEVEL, currentDisplayLevel.ToString(), "Level_" + currentDisplayLevel);
			TutorialSystem.Instance.SetTutorialComplete(TutorialType.EVENT, "OnGachaFilledAtLevel" + currentDisplayLevel, "OnGachaFilledAtLevel" + currentDisplayLevel);
			TutorialSystem.Instance.SetTutorialComplete(TutorialType.EVENT, "OnTutorialCompleteLevel" + currentDisplayLevel, "OnTutorialCompleteLevel" + currentDisplayLevel);
			
			UserItemHandler.GetInstance().Controller.AddHeart(1);
			// Analytics
			AnalyticsManager.GetInstance().GetAnalytics().DCLevelSuccess(gameScene);
		}
		else
		{
			// Analytics
			AnalyticsManager.GetInstance().GetAnalytics().DCLevelFailed(gameScene);
		}

		if (isLevelWon)
		{
			DCSoundManager.GetInstance().BGMSuccess();
			// The results and the friend check run in the completion callback, so they appear only
			// after the win commendation has played.
			gameScene.CommendationMngr.PlayCommendation(
				CommendationManager.CommendationType.LevelWin,
				null,
				delegate() 
				{
					gameScene.ShowResults(true);
					CheckIfPlayerWnetAheadOfFriend();
				}
			);
		}
		else
		{
			gameScene.ShowResults(false);

			// Analytics
			if (UserItemHandler.GetInstance().Controller.Hearts == 0)
			{
				AnalyticsManager.GetInstance().GetAnalytics().HeartOut();
			}
		}

		CalculateAvgCubesOnCollect();
	}

	private void OnCloseClicked()
	{
		gameScene.ShowResults(false);
	}

	public override GameFlow.State OnUpdate() {
		return (GetGameFlow().CurrentState);
	}
	
	public override void OnExit() {
		
	}

	public override void Dispose() {
		DiggyCubesGameScene.winFromCheats			= false;
		DiggyCubesGameScene.loseFromCheats			= false;
		DiggyCubesGameScene.goToMovesCompensation	= false;
		
		base.Dispose();
	}

	private void CheckIfPlayerWnetAheadOfFriend()
	{
		if (PPLSDK.IsLoggedIn == false)
			return;

		// Check if player already played this level before, if so, do not post
		// anything to friends.
		int primaryKey = UserProgressHandler.GetInstance().Controller.GetLevelPlayCount(PlayerProfile.GetInstance().SelectedLevel);
		// Posting goes ahead only when the play count for the selected level is 0 or 1, that is on
		// a first play.
		if (primaryKey > 1)
			return;

		FriendProgressList list = PPLSDK.FriendStore.GetFriendProgressList();
		int listLength	= list.Count;

		int userLooseToLevel	= PlayerProfile.GetInstance().SelectedLevel;
		FriendProgress friendProgress	= null;
		// If several entries share the level id, the last one in the list is kept.
		for(int i = 0; i < listLength; i++)
		{
			FriendProgress progress	= list[i];
		
			if (progress.LevelId == userLooseToLevel)
			{
				friendProgress		= progress;
			}
		}

		if (friendProgress != null)
		{
			// This player is further than these players
			foreach (string friendSocialId in friendProgress.FriendSocialIds)
			{
				// Get friend data
				FriendData friendData 	= PPLSDK.FriendStore.GetFriendDataBySocialId(friendSocialId);
				DCActivityFeedHelper.GetInstance().Surpass(friendData, userLooseToLevel);
			}
		}
	}

	private void CalculateAvgCubesOnCollect()
	{
		int avg = 0;
		try
		{
			// Integer division truncates, so 17 cubes over 5 collections gives 3. With
			// collectionCount 0 the division throws, and the catch reports 0 instead.
			avg = gameScene.totalCubesOnCollect / gameScene.collectionCount;
		}
		catch (Exception)
		{
			avg = 0;
		}
		AnalyticsManager.GetInstance().GetAnalytics().DCGameCubesOnCollect(avg);
	}

}
