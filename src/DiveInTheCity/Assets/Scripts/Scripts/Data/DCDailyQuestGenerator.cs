/*
 * GiveMeADailyQuest always returns null.
 */
using UnityEngine;

public class DCDailyQuestGenerator {
	public DCDailyQuestGenerator() {
	}

	public DCQuestData GiveMeADailyQuest() {
		return null;
	}
}
