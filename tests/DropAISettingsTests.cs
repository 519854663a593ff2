using Xunit;

public class DropAISettingsTests
{
	[Fact]
	public void DropChanceIsLoweredForACubeAboveItsOptimalRatioOnlyWhenTheLogicHolds()
	{
		DropAISettings settings = new DropAISettings();
		settings.logic = DropAISettings.Logic.A_And_B;
		settings.heuristicA = DropAISettings.Heuristic.CubeRatioOutsideOptimalLimit;
		settings.heuristicB = DropAISettings.Heuristic.MovesLeftPercentBelowLimit;
		settings.optimalCubeRatioDeltaLimit = 0.05f;
		settings.movesLeftPercentLimit = 0.5f;
		settings.dropChanceAdjustment = 0.2f;
		float adjustment;

		Assert.True(settings.ShouldAdjustDropChance(0.4f, 0.2f, 0.5f, 20, 15, 10, 2, out adjustment));
		Assert.Equal(-0.2f, adjustment);
		Assert.True(settings.ShouldAdjustDropChance(0.1f, 0.2f, 0.5f, 20, 15, 10, 2, out adjustment));
		Assert.Equal(0.2f, adjustment);
		Assert.False(settings.ShouldAdjustDropChance(0.4f, 0.2f, 0.5f, 20, 5, 10, 2, out adjustment));
		Assert.False(settings.ShouldAdjustDropChance(0.22f, 0.2f, 0.5f, 20, 15, 10, 2, out adjustment));
		Assert.False(DropAISettings.Default.ShouldAdjustDropChance(0.4f, 0.2f, 0.5f, 20, 15, 10, 2, out adjustment));
	}
}
