using System.Linq;
using UnityEngine;
using Xunit;

// The frameworks around every job, as the program's scenes run them: screens, scene changes, sound, analytics, tutorials.
public class FrameworkTests
{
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
}
