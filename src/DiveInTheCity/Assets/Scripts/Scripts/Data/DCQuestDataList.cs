/*
 * A named list of DCQuestData with nothing added to List.
 */
using System.Collections.Generic;

public class DCQuestDataList: List<DCQuestData> {
	public DCQuestDataList() {

	}
}
