/*
 * Shape of one gachapon's JSON data file, named DCGachaponData for JsonFx. Most lists hold one
 * value per level, which DCGachapon reads at index level - 1, clamped to the list.
 */
using System.Collections.Generic;

using JsonFx.Json;
[System.Serializable]
[JsonName("DCGachaponData")]
public class DCGachaponData
{
	public string gachaponId;

	public string displayName;
	
	public GachaponRarity rarity;
	
	public int maxLevel;
	
	/// <summary>
	/// Per-level mana cost that DCGachapon uses for charging.
	/// </summary>
	public List<int> chargeUpTime;

	public List<GachaponTargetType> targetTypes;

	public PassiveGachaponBehavior passiveGachaponBehavior;
	
	public bool isTargetRandom;

	public List<int> numberOfTargets;
	
	public List<int> turnsDuration;

    public string description; 

	public List<GachaponTargetCategory> gachaponTargetCategory;

	public GachaponAction gachaponAction;

	public List<int> actionModifiers;

	public List<int> targetLimits;

	public List<int> bonusPassiveModifiers;

	/// <summary>
	/// DCGachapon's loader does not copy the upgrade costs or the upgrade times.
	/// </summary>
	public List<int> pearlUpgradeCost;
	
	public List<int> goldUpgradeCost;
	
	public List<int> upgradeTimeInSeconds;
	
	public List<int> manaReturn;

	public GachaponAnimationCode animationCode;
}
