using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The frameworks around every job, as the program's scenes run them: screens, scene changes, sound, analytics, tutorials.
public class FrameworkTests : System.IDisposable
{
	public void Dispose()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void AScreenShownByNameHidesTheOtherAndShowsTheProfilesGoldWhenBack()
	{
		MapTests.OpenMap(3);
		PlayerProfile.GetInstance().DebugGiveGold(25);
		uGUIScreenManager screens = uGUIScreenManager.GetInstance();

		screens.AnimationSafeShow("MapLevelBriefingScreen");
		EngineHost.Run(2);
		Assert.True(GameObject.Find("MapLevelBriefingScreen").activeSelf);
		Assert.NotNull(screens.GetActiveScreen("MapLevelBriefingScreen"));
		Assert.Null(GameObject.Find("MapHUD"));

		screens.AnimationSafeShow("MapHUD");
		EngineHost.Run(2);
		Assert.Null(GameObject.Find("MapLevelBriefingScreen"));
		Assert.NotNull(screens.GetActiveScreen("MapHUD"));
		Assert.Equal("25", GameObject.Find("MapHUD/Status/Gold").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void LeavingTheLevelShowsTheLoadingScreenThenLoadsTheNextScene()
	{
		DiggyCubesGameScene game = StartTests.PlayFromTheStart("1");
		game.GoToMap();
		EngineHost.Frame();
		Assert.True(GameObject.Find("Transition/LoadingScreen").GetComponent<DCLoadingScreen>().IsDisplayed);
		Assert.Equal("GameScene", Application.loadedLevelName);

		Assert.True(Sdk.Until(() => Application.loadedLevelName == "IngameLoader"));
	}

	[Fact]
	public void PlayingALevelFromTheMapSendsItsLevelStartToTheAnalytics()
	{
		List<string> logged = new List<string>();
		System.Action<string, LogType> log = (text, type) => logged.Add(text);
		Debug.Logged += log;
		try
		{
			MapTests.OpenMap(3);
			MapTests.Tap("Level3", "MapLevelBriefingScreen/PlayButton");
		}
		finally
		{
			Debug.Logged -= log;
		}

		string flurry = logged.Single(l => l.StartsWith("[Flurry] logEvent 001_PlayLevel "));
		Assert.Contains("LevelNumber=003", flurry);
		Assert.Contains("[GoogleAnalytics] LogEvent category=UserAction action=001_PlayLevel label=Level 003 value=3", logged);
	}

	[Fact]
	public void TheLevelTutorialAllowsOnlyItsSwapThenEnds()
	{
		DiggyCubesGameScene game = StartTests.PlayFromTheStart("2");
		TutorialSystem tutorial = game.Tutorial_System;
		Assert.True(tutorial.IsInTutorial);
		Assert.Equal("2", tutorial.TutorialTarget);
		Transform highlight = GameObject.Find("Tutorial/BoardHighlight").transform;
		Assert.Equal(new Vector3(1, -0.5f, 0), highlight.localPosition);
		Assert.StartsWith("Swap these two cubes", GameObject.Find("Tutorial/messageText").GetComponent<DCTextCtrl>().Text);

		StartTests.Tap(game, 0, 1);
		StartTests.Tap(game, 1, 1);
		EngineHost.Run(1);
		Assert.Equal((int)DiggyCubesFlow.GameState.WaitForUserInput, game.GetCurrentDiggyCubesFlowState());
		Assert.Equal(20, game.GetRemainingMoves());

		StartTests.Tap(game, 0, 1);
		StartTests.Tap(game, 0, 0);
		Assert.True(Sdk.Until(() => game.GetCurrentDiggyCubesFlowState() == (int)DiggyCubesFlow.GameState.PauseBoardTutorial));
		Assert.True(tutorial.IsInTimeOut);
		Assert.Equal(19, game.GetRemainingMoves());
		Assert.True(Sdk.Until(() => !tutorial.HasActiveTutorial));
		Assert.Null(GameObject.Find("Tutorial/BoardHighlight"));
	}

	[Fact]
	public void TheMapTutorialHighlightsTheChestWaitsForATapAndEndsDone()
	{
		MapTests.OpenMap(6);
		EngineHost.Run(4);
		Assert.True(TutorialSystem.Instance.IsInTutorial);
		Assert.Equal("IntroduceChest", TutorialSystem.Instance.TutorialTarget);
		Assert.NotNull(GameObject.Find("MYSTERY_BOX_1/UIHighlight"));
		Assert.False(GameObject.Find("MapCamera").GetComponent<DCMapCameraPan>().enabled);

		UnityEngine.Input.SetMouseButton(0, true);
		EngineHost.Frame();
		UnityEngine.Input.SetMouseButton(0, false);
		EngineHost.Frame();
		Assert.False(TutorialSystem.Instance.IsInTutorial);
		Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("IntroduceChest"));
		Assert.Null(GameObject.Find("MYSTERY_BOX_1/UIHighlight"));
		Assert.True(GameObject.Find("MapCamera").GetComponent<DCMapCameraPan>().enabled);
	}
}
