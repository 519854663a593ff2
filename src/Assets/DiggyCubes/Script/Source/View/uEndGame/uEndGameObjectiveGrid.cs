/*
 * Fills the end-game objective panels for the current level. SetupObjectiveGrid first hides every
 * item, then picks a filler by objective type. Each filler shows one item per objective, with an
 * icon and an achieved/required count taken from the game stats. It stops when the items run out.
 * Objective types not in the switch leave every item hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObjectiveId = Object_LevelGoalData.ObjectiveId;
using UnityEngine.UI;

public class uEndGameObjectiveGrid : MonoBehaviour 
{
	[SerializeField]
	List<uEndGameObjectiveItem> objItems;

	[SerializeField]
	GridLayoutGroup objectiveGrid;

	public GameObject Grid { get { return objectiveGrid.gameObject; } }

	void OnDestroy()
	{
		// Destroys the item objects along with this grid rather than leaving them behind.
		foreach (var obj in objItems)
		{
			GameObject.Destroy(obj.gameObject);
		}
		objItems.Clear();
		objItems = null;
		objectiveGrid = null;
	}

	void Start()
	{
		
	}

	public void SetupObjectiveGrid()
	{
		// Hiding first ensures that items filled by an earlier setup do not stay visible when
		// fewer objectives apply now.
		HideObjectiveItems();

		switch (DiggyCubesGameScene.Instance.GetLevelObjectiveType)
		{
			case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			case DiggyCubesGameScene.LevelObjectiveType.Rescue:
				SetupPanelCollectCubes();
				break;

			case DiggyCubesGameScene.LevelObjectiveType.CollectTarget:
				SetupPanelTargetObjectives();
				break;
		}
	}

	void HideObjectiveItems()
	{
		foreach (var items in objItems)
		{
			items.gameObject.SetActive(false);
		}
	}

	void SetupPanelCollectCubes()
	{
		var stats = DiggyCubesGameScene.Instance.DCGameStats;
		var dataRef = DiggyCubesGameScene.Instance.DCLevelDataProperty;

		var objectives = DiggyCubesGameScene.Instance.DCLevelDataProperty.collectCubesObjectives;
		
		// arrayIndex follows the position in the objectives array, which maps to cube type
		// arrayIndex + 1. gridIndex counts the panels used so far. Entries of zero are skipped
		// without using a panel but still advance arrayIndex. For example, objectives {0, 5, 3}
		// fill panel 0 with cube type 2 needing 5, and panel 1 with type 3 needing 3.
		int arrayIndex = 0;
		int gridIndex = 0;
		foreach (var numberOfReq in objectives)
		{
			if (numberOfReq > 0)
			{
				GameObject cubeObj = DiggyCubesGameScene.Instance.GetCubePrefabOfType(arrayIndex + 1);
				DCCube reqCube = cubeObj.GetComponent<DCCube>();

				// This reads the same array element as numberOfReq.
				int requestedCount = dataRef.collectCubesObjectives[arrayIndex];
				int statIndex = DiggyCubesGameScene.Instance.GetStatIndex(arrayIndex + 1);
				int achievedCount = stats.GetStat(statIndex);
				
				var panel = objItems[gridIndex];
				panel.gameObject.SetActive(true);
				panel.ChangeSpriteIcon2D(reqCube.IconSprite);
				panel.UpdateCount(achievedCount, requestedCount);
				
				gridIndex++;

				// Objectives beyond the number of items are not shown.
				if (gridIndex >= objItems.Count)
				{
					break;
				}
			}

			arrayIndex++;
		}
	}

	void SetupPanelTargetObjectives()
	{
		DiggyCubesGameStats stats = DiggyCubesGameScene.Instance.DCGameStats;
		var objectives = DiggyCubesGameScene.Instance.DCLevelDataProperty.objectiveTileGoals;

		int index = 0;
		// Unlike the cube objectives, every goal takes a panel, even one with a count of zero.
		foreach (var goal in objectives)
		{
			var requestedCount = goal.Value;
			var achievedCount = stats.GetObjectiveStat(goal.Key);

			var panel = objItems[index];
			panel.gameObject.SetActive(true);
			// The goal key is a string that is parsed into ObjectiveId by name. Enum.Parse throws
			// if the key matches no member.
			panel.ChangeSpriteIcon2D(DiggyCubesGameScene.Instance.GetIconForObjective((ObjectiveId)System.Enum.Parse(typeof(ObjectiveId), goal.Key)));
			panel.UpdateCount(achievedCount, requestedCount);

			index++;

			if (index >= objItems.Count)
			{
				break;
			}
		}
	}
}
