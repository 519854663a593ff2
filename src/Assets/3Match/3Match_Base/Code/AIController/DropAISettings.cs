/*
 * Decides whether a cube type's drop chance should shift, and by how much. Each of heuristics A to
 * D compares one measure against its configured limit: ratio, combine chance, fraction of moves
 * left, or fraction of the goal done. The Logic value then combines those results. Default has
 * every field at its zero value, so its logic is None and it never requests a change.
 */
using UnityEngine;

[System.Serializable]
public class DropAISettings
{
	public enum Heuristic
	{
		CubeRatioOutsideOptimalLimit,
		CubeRatioBelowLimit,
		CubeRatioAboveLimit,
		CombineChanceBelowLimit,
		CombineChanceAboveLimit,
		MovesLeftPercentBelowLimit,
		MovesLeftPercentAboveLimit,
		PercentCompleteBelowLimit,
		PercentCompleteAboveLimit,
	}

	public enum Logic
	{
		None,
		A_IsTrue,

		A_And_B,
		A_Or_B ,

		A_And_B_And_C,
		A_Or_B_Or_C,

		A_And_B_And_C_And_D,
		A_Or_B_Or_C_Or_D,
		
		A_And_B_Or_C_And_D,
		A_Or_B_And_C_Or_D
	}

	public string Name;

	public float optimalCubeRatioDeltaLimit;
	public float cubeRatioLimit;
	public float combineChanceLimit;
	public float movesLeftPercentLimit;
	public float percentCompleteLimit;
	public float dropChanceAdjustment;
	public Heuristic heuristicA, heuristicB, heuristicC, heuristicD;
	public Logic logic;

	/// <summary>
	/// Shared by every caller that passes no settings, so changing its fields affects all of them.
	/// </summary>
	public static readonly DropAISettings Default = new DropAISettings();

	public bool ShouldAdjustDropChance(float cubeRatio, float optimalRatio, float combineChance, int movesAvailable, int movesUsed, int numRequired, int numCollected, out float adjustment)
	{
		adjustment = 0.0f;
		
		if (logic == Logic.None)
			return false;

		int movesLeft = movesAvailable - movesUsed;

		// This is a fraction, not a percentage: 30 moves with 12 used gives 0.6. With
		// movesAvailable 0, float division yields NaN or infinity instead of throwing.
		float movesLeftPercent = (float)movesLeft / (float)movesAvailable;

		// A goal of zero counts as complete.
		float percentComplete = (numRequired == 0) ? 1 : (float)numCollected / (float)numRequired;
		
		// Only heuristic A sets the returned adjustment. The values from B, C and D are thrown
		// away.
		bool a = CheckHeuristic(heuristicA, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out adjustment);
		float otherAdjustment;
		bool b = CheckHeuristic(heuristicB, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out otherAdjustment);
		bool c = CheckHeuristic(heuristicC, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out otherAdjustment);
		bool d = CheckHeuristic(heuristicD, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out otherAdjustment);
		// All four heuristics are evaluated first, whichever logic is chosen.
		switch (logic)
		{
		case Logic.None:
			return false;
		case Logic.A_IsTrue:
			return a;

		case Logic.A_And_B:
			return a && b;
		case Logic.A_Or_B:
			return a || b;

		case Logic.A_And_B_And_C:
			return a && b && c;
		case Logic.A_Or_B_Or_C:
			return a || b || c;

		case Logic.A_And_B_And_C_And_D:
			return a && b && c && d;
		case Logic.A_Or_B_Or_C_Or_D:
			return a || b || c || d;

		case Logic.A_And_B_Or_C_And_D:
			return (a && b) || (c && d);
		case Logic.A_Or_B_And_C_Or_D:
			return (a || b) && (c || d);
		}
		// Reached only for a Logic value outside the declared members.
		return false;
	}

	private bool CheckHeuristic(Heuristic heuristic, float cubeRatio, float optimalRatio, float combineChance, float movesLeftPercent, float percentComplete, out float adjustment)
	{
		// Every heuristic returns a positive step unless it overwrites this.
		adjustment = dropChanceAdjustment;

		bool condition = false;
		switch (heuristic)
		{
		case Heuristic.CubeRatioOutsideOptimalLimit:
			// With optimal 1.0 and delta 0.25, any ratio above 1.25 or below 0.75 triggers. A
			// ratio of 1.4 produces the negative step, which lowers the chance.
			condition = cubeRatio > optimalRatio + optimalCubeRatioDeltaLimit || cubeRatio < optimalRatio - optimalCubeRatioDeltaLimit;
			adjustment = cubeRatio > optimalRatio ? -dropChanceAdjustment : dropChanceAdjustment;
			break;
		case Heuristic.CubeRatioBelowLimit:
			// All comparisons are strict, so a value exactly at its limit never triggers.
			condition = cubeRatio < cubeRatioLimit;
			break;
		case Heuristic.CubeRatioAboveLimit:
			condition = cubeRatio > cubeRatioLimit;
			break;
		case Heuristic.CombineChanceBelowLimit:
			condition = combineChance < combineChanceLimit;
			break;
		case Heuristic.CombineChanceAboveLimit:
			condition = combineChance > combineChanceLimit;
			break;
		case Heuristic.MovesLeftPercentBelowLimit:
			condition = movesLeftPercent < movesLeftPercentLimit;
			break;
		case Heuristic.MovesLeftPercentAboveLimit:
			condition = movesLeftPercent > movesLeftPercentLimit;
			break;
		case Heuristic.PercentCompleteBelowLimit:
			condition = percentComplete < percentCompleteLimit;
			break;
		case Heuristic.PercentCompleteAboveLimit:
			condition = percentComplete > percentCompleteLimit;
			break;
		}
		return condition;
	}

}
