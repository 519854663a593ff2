using JsonFx.Json;
using Xunit;

public class TutorialDataTests
{
	[Fact]
	public void LevelTutorialReadsItsActionsFromJson()
	{
		string json = "{\"tutorialType\":\"Event\",\"target\":\"OnGachaFilledAtLevel3\",\"events\":{\"actions\":["
			+ "{\"highlightTargetName\":\"Mana\",\"actionClose\":\"TAP_OR_TIMEOUT\",\"actionCloseTimeout\":2,\"message\":{}},"
			+ "{\"enableDim\":true}]}}";
		LevelTutorial tutorial = JsonReader.Deserialize<LevelTutorial>(json);

		Assert.Equal("OnGachaFilledAtLevel3", tutorial.target);
		Assert.Equal(2, tutorial.events.actions.Length);
		TutorialAction first = tutorial.events.actions[0];
		Assert.Equal(ActionClose.TAP_OR_TIMEOUT, first.actionClose);
		Assert.Equal(2f, first.actionCloseTimeout);
		Assert.NotNull(first.message);
		Assert.Null(first.mascot);
		TutorialAction second = tutorial.events.actions[1];
		Assert.Equal(ActionClose.ANY_INPUT, second.actionClose);
		Assert.Equal(0.5f, second.actionCloseTimeout);
		Assert.True(second.enableDim);
		Assert.Equal(string.Empty, second.throbTarget);
	}

	[Fact]
	public void TutorialUIDataDefaultsToUnitScaleAndNoCamera()
	{
		TutorialUIData ui = JsonReader.Deserialize<TutorialUIData>("{\"uiName\":\"Play\",\"position\":{\"x\":1}}");
		Assert.Equal(1f, ui.position.x);
		Assert.Equal(1f, ui.scale.y);
		Assert.Equal(MapCameraType.NONE, ui.centerToCamera);
	}
}
