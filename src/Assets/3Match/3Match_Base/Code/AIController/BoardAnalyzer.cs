/*
 * Tracks each cube type's share of the board and steers its drop chance. Init must run first: it
 * sizes every array by the highest type id and records each type's configured chance. Analyze asks
 * the board to refill counts, ratios and combine chances. AdjustDropChance then hands those values
 * to DropAISettings and either raises or lowers the type's chance from its original value, or
 * restores it. The adjusted array is what spawning code reads back.
 */
using UnityEngine;
using System.Linq;
using System.Text;

public class BoardAnalyzer<T>
{
	private GameBoard<T> gameBoard;

	private int[] counts;
	private float[] ratios;
	private float[] optimalRatios;
	private float[] chances;
	private float[] originalDropChance;
	private float[] adjustedDropChance;

	public void Init(GameBoard<T> _gameBoard, int[] cubeTypes, float[] dropChance)
	{
		gameBoard = _gameBoard;

		int max = 0;
		foreach (int type in cubeTypes)
		{
			if (type > max)
				max = type;
		}
		// Arrays are indexed by type id, so ids must be non-negative. With ids {0, 2, 5}, the size
		// is 6, and unused slots keep chance 0.
		++max;

		counts = new int[max];
		ratios = new float[max];
		optimalRatios = new float[max];
		chances = new float[max];
		originalDropChance = new float[max];

		// cubeTypes and dropChance are parallel, and dropChance may not be longer than cubeTypes.
		for (int i = 0; i < dropChance.Length; ++i)
		{
			originalDropChance[cubeTypes[i]] = dropChance[i];
		}

		adjustedDropChance = (float[])originalDropChance.Clone();

		int total = (gameBoard.Width * gameBoard.Height);
		// NumberOfCubeTypes reads originalDropChance, so this line must come after the fill loop
		// above.
		float avgAmount = (float)total / (float)NumberOfCubeTypes();

		for (int i = 0; i < originalDropChance.Length; ++i)
		{
			float amount = (float)total * (originalDropChance[i] / 100.0f);

			// The ratio reduces to chance × types / 100. With 5 types, a 40% chance gives 2.0, and
			// an even 20% gives 1.0.
			optimalRatios[i] = amount / avgAmount;
		}
	}

	// INFO - This does a lot of looping and is maybe the heaviness, must cache 

	public void Analyze(GameBoard<T>.GetCubeTypeDelegate getType, GameBoard<T>.CanHoldCubeInTileDelegate canHoldCube, GameBoard<T>.IsEmptyTileDelegate isEmpty, GameBoard<T>.IsCubeCombinableDelegate isCubeCombinable)
	{
		// Analyze the state of the board
		gameBoard.GetCubeCountsAndRatios(getType, canHoldCube, isEmpty, isCubeCombinable, NumberOfCubeTypes(), ref counts, ref ratios);
		gameBoard.GetCubesCombineChances(getType, canHoldCube, isEmpty, isCubeCombinable, ref chances);
	}

	public virtual void AdjustDropChance(int type, int movesAvailable, int movesUsed, int numRequired, int numCollected, DropAISettings aiSettings = null)
	{
		// Types that never drop are left untouched.
		if (originalDropChance[type] <= float.Epsilon)
			return;

		if (aiSettings == null)
			aiSettings = DropAISettings.Default;

		float adjustment;
		if (aiSettings.ShouldAdjustDropChance(ratios[type], optimalRatios[type], chances[type], movesAvailable, movesUsed, numRequired, numCollected, out adjustment))
		{
			// The adjustment can be negative, so this call can also lower the chance. It always
			// starts from the original value, so repeated calls do not compound.
			IncreaseDropChance(type, adjustment, true);
		}
		else
		{
			ResetDropChance(type);
		}
	}

	public int GetCount(int type)
	{
		return counts[type];
	}

	public float GetRatio(int type)
	{
		return ratios[type];
	}

	public float GetChances(int type)
	{
		return chances[type];
	}

	public override string ToString()
	{
		if (counts == null)
			return string.Empty;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < counts.Length; ++i)
		{
			if (originalDropChance[i] <= float.Epsilon)
				continue;

			sb.Append(i.ToString());
			sb.Append(" - count: " + counts[i]);
			sb.Append("   ratio: " + ratios[i]);
			sb.Append("   chance: " + chances[i]);
			sb.Append("   drop: " + originalDropChance[i]);
			sb.Append("/" + adjustedDropChance[i]);
			sb.Append("\n");
		}

		return sb.ToString();
	}

	public float[] GetAdjustedDropChance()
	{
		// Returns the live array rather than a copy, so later adjustments show through to the
		// caller.
		return adjustedDropChance;
	}

	public float GetDropChancePercent(int type)
	{
		float total = adjustedDropChance.Sum();
		// Returns a fraction of the adjusted total, not a percentage. For example, 30 out of a
		// total of 120 gives 0.25.
		return adjustedDropChance[type] / total;
	}

	public void ResetDropChance(int type)
	{
		adjustedDropChance[type] = originalDropChance[type];
	}

	public void IncreaseDropChance(int type, float percentToIncrease, bool fromOriginalValue)
	{
		if (fromOriginalValue)
			ResetDropChance(type);

		float originalTotal = originalDropChance.Sum();
		// The step is a share of the original total. With originals summing to 100, a value of 10
		// adds 10, and -10 subtracts 10.
		float adjustment = originalTotal * (percentToIncrease / 100.0f);

		adjustedDropChance[type] += adjustment;

		// Sanity
		if (adjustedDropChance[type] <= 0.0f)
			adjustedDropChance[type] = 1.0f;
	}

	public void DecreaseDropChance(int type, float percentToDecrease, bool fromOriginalValue)
	{
		if (fromOriginalValue)
			ResetDropChance(type);

		float total = adjustedDropChance.Sum();
		// Unlike IncreaseDropChance, the step here is a share of the current adjusted total.
		float adjustment = total * (percentToDecrease / 100.0f);

		adjustedDropChance[type] -= adjustment;

		// Sanity
		if (adjustedDropChance[type] <= 0.0f)
			adjustedDropChance[type] = 1.0f;
	}

	private int NumberOfCubeTypes()
	{
		int numTypes = 0;
		for (int i = 0; i < originalDropChance.Length; ++i)
		{
			if (originalDropChance[i] > float.Epsilon)
				numTypes++;
		}
		return numTypes;
	}

}
