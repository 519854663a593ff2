/*
 * A quest record serialized as JSON under the type name DCQuestData. Goal fields count down toward
 * zero as progress is tracked, and reward fields hold the payouts.
 */
using System;
using JsonFx.Json;

[System.Serializable]
[JsonName("DCQuestData")]
public class DCQuestData: IUserData {
	public string questId = string.Empty;
	public string questDisplayName = string.Empty;
	public int order;
	public int levelGoal;
	public string structureGoal;
	public int pearlGoal;
	public int coralReefGoal;
	public int shellGoal;
	public int coralReefReward;
	public int pearlReward;
	public int shellReward;
	public int goldReward;
	
	public void GenerateDefaultData() {
	}
}
