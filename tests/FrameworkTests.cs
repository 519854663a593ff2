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
		Assert.Null(GameObject.Find("UI/MapHUD"));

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
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetOut(output);
		try
		{
			MapTests.OpenMap(3);
			MapTests.Tap("Level3", "MapLevelBriefingScreen/PlayButton");
		}
		finally
		{
			System.Console.SetOut(console);
		}
		string[] logged = output.ToString().Split(System.Environment.NewLine);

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
	public void TheMapTutorialOfANewStructureHighlightsItEndsDoneOnATapAndIsNotShownAfterARestart()
	{
		MapTests.OpenMap(5, tutorialsLeft: new[] { "MapEvent_SHELL_GARDEN" });
		EngineHost.Run(4);
		Assert.True(TutorialSystem.Instance.IsInTutorial);
		Assert.Equal("MapEvent_SHELL_GARDEN", TutorialSystem.Instance.TutorialTarget);
		Assert.Equal("A new place is on the map: the Shell Garden.", GameObject.Find("Tutorial/messageText").GetComponent<DCTextCtrl>().Text);
		Assert.NotNull(GameObject.Find("SHELL_GARDEN/UIHighlight"));
		Assert.False(GameObject.Find("MapCamera").GetComponent<DCMapCameraPan>().enabled);

		UnityEngine.Input.SetTouch(0, Vector2.zero, TouchPhase.Began);
		EngineHost.Frame();
		UnityEngine.Input.SetTouch(0, Vector2.zero, TouchPhase.Ended);
		EngineHost.Frame();
		Assert.False(TutorialSystem.Instance.IsInTutorial);
		Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("MapEvent_SHELL_GARDEN"));
		Assert.Null(GameObject.Find("SHELL_GARDEN/UIHighlight"));
		Assert.True(GameObject.Find("MapCamera").GetComponent<DCMapCameraPan>().enabled);

		MapTests.ReopenMap();
		EngineHost.Run(4);
		Assert.Equal(5, PlayerProfile.GetInstance().GetLastUnlockedLevel());
		Assert.False(TutorialSystem.Instance.HasActiveTutorial);
		Assert.Null(GameObject.Find("SHELL_GARDEN/UIHighlight"));
	}
}
