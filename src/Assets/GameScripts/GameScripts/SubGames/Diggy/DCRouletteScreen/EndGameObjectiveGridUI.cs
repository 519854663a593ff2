/*
 * Fills a fixed set of result slots from the scene's level data and stats. Collect-style levels
 * use the per-cube-type objective array, and target levels use the objective-tile dictionary. Each
 * setup first hides all slots, then activates one slot per objective in order, stops when the
 * slots run out, and asks the UIGrid to reposition the visible slots.
 */
using UnityEngine;
using System.Collections.Generic;
using ObjectiveId = Object_LevelGoalData.ObjectiveId;

public class EndGameObjectiveGridUI : MonoBehaviour {
    [SerializeField] List<EndGameObjectiveItem> objItems;
    [SerializeField] UIGrid objectiveGrid;

    /// <summary>
    /// Exposes the grid's GameObject so callers can toggle its visibility.
    /// </summary>
    public GameObject Grid {
        get {
            return objectiveGrid.gameObject;
        }
    }

    private void OnDestroy() {
        // The slot objects are destroyed explicitly when this component is destroyed.
        foreach (var item in objItems) {
            Destroy(item.gameObject);
        }

        objItems.Clear();
        objItems = null;

        objectiveGrid = null;
    }

	void Start () {
	
	}

    public void SetupObjectiveGrid(DiggyCubesGameScene dcGameScene) {
        HideObjectiveItems();

        // CollectCube, CollectLitter and Rescue share the cube-array layout. Any other type leaves
        // every slot hidden.
        switch (dcGameScene.GetLevelObjectiveType) {
            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
            SetupPanelCollectCubes(dcGameScene);
            break;
            
            case DiggyCubesGameScene.LevelObjectiveType.CollectTarget:
            
            SetupPanelTargetObjectives(dcGameScene);
            break;

            default:
            break;
        }
    }

    private void HideObjectiveItems() {
        foreach (var item in objItems) {
            item.gameObject.SetActive(false);
        }
    }

    private void SetupPanelCollectCubes(DiggyCubesGameScene dcGameScene) {
        GameStats gameStats = dcGameScene.DCGameStats;
        DiggyCubesGameScene.DCLevelData dcLevelData = dcGameScene.DCLevelDataProperty;

        // Entry k is the count needed for cube type k + 1, and zero means no objective for that
        // type. Example: {0, 12, 0, 5} fills two slots, type 2 needing 12 and type 4 needing 5.
        int[] collectCubeObjectives = dcGameScene.DCLevelDataProperty.collectCubesObjectives;
        int numObjective = 0;   // number of actual objectives
        int numDisplayed = 0;   // number of those displayed

        // make the sprite appear
        foreach (var item in collectCubeObjectives) {
            // this means there is an objective actually here
            if (item > 0) {
                // get type of cube - the cube type is *ALWAYS* supposed to be a regular cube without chase or pause function
                GameObject visualCube = dcGameScene.GetCubePrefabOfType(numObjective + 1);

                // Only the cube prefab's icon sprite is used, for the slot icon.
                DCCube visCube = visualCube.GetComponent<DCCube>();

                // number needed
                int objectiveAmount = dcLevelData.collectCubesObjectives[numObjective];

                // achieved
                int statIndex = dcGameScene.GetStatIndex(numObjective + 1);
                // Achieved counts come from the scene's stat index for cube type numObjective + 1.
                int achieved = gameStats.GetStat(statIndex);

                // activate and grab the item
                EndGameObjectiveItem objItem = objItems[numDisplayed];

                objItem.gameObject.SetActive(true);

                // udpate UI
                objItem.ChangeSpriteIcon2D(visCube.IconSprite);
                objItem.UpdateCount(achieved, objectiveAmount);

                numDisplayed++;

                // Objectives beyond the available slots are not displayed.
                if (numDisplayed >= objItems.Count) {
                    break;
                }
            }

            // Counts every entry, zeros included, so it stays equal to the array index used for
            // the cube type.
            numObjective++;
        }

        // reposition
        objectiveGrid.Reposition();
    }

    private void SetupPanelTargetObjectives(DiggyCubesGameScene dcGameScene) {
        DiggyCubesGameStats gameStats = dcGameScene.DCGameStats;
        // Keys must be ObjectiveId names, because Enum.Parse below throws on a key that matches
        // none.
        Dictionary<string, int> levelObjectives = dcGameScene.DCLevelDataProperty.objectiveTileGoals;

        int numDisplayed = 0;

        // Slot order follows the dictionary's enumeration order.
        foreach (var item in levelObjectives) {
            int objectiveAmount = item.Value;
            int achieved = gameStats.GetObjectiveStat(item.Key);

            // activate and grab the item
            EndGameObjectiveItem objItem = objItems[numDisplayed];

            objItem.gameObject.SetActive(true);

            objItem.ChangeSpriteIcon2D(dcGameScene.GetIconForObjective((ObjectiveId)System.Enum.Parse(typeof(ObjectiveId), item.Key)));
            objItem.UpdateCount(achieved, objectiveAmount);

            numDisplayed++;

            if (numDisplayed >= objItems.Count) {
                break;
            }
        }

        // reposition
        objectiveGrid.Reposition();
    }
}
