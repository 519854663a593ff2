/*
 * String constants naming screens, so callers share one spelling of each.
 */
using UnityEngine;

public class DCScreenNames {

	public const string PreRouletteScreen = "Pre-Roulette Screen";
	public const string GetGold = "GetGold";

}
