using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The grid of a level's objectives: one item per cube goal ("Cube" + cube type) and per objective goal (its id),
/// each showing what is left to collect.
/// </summary>
public class uInGameObjectiveGrid : MonoBehaviour
{
    [SerializeField] private List<GameObject> items = new List<GameObject>();
    [SerializeField] private Text scoreLabel;

    private List<string> itemIds = new List<string>();
    private Dictionary<string, int> goals = new Dictionary<string, int>();
    private DiggyCubesGameScene.LevelObjectiveType objectiveType;

    public void SetupObjectiveGrid(RawDCLevelData rawLevelData, DiggyCubesGameScene.LevelObjectiveType levelObjType)
    {
        this.objectiveType = levelObjType;
        this.itemIds.Clear();
        this.goals.Clear();

        if (rawLevelData.cubesGoals != null)
        {
            for (int i = 0; i < rawLevelData.cubesGoals.Count; i++)
            {
                if (rawLevelData.cubesGoals[i] > 0)
                {
                    this.AddGoal("Cube" + (i + 1), rawLevelData.cubesGoals[i]);
                }
            }
        }

        if (rawLevelData.objectiveGoals != null)
        {
            foreach (string key in rawLevelData.objectiveGoals.Keys)
            {
                this.AddGoal(key, rawLevelData.objectiveGoals.Get(key));
            }
        }

        if (this.scoreLabel != null)
        {
            this.scoreLabel.gameObject.SetActive(levelObjType == DiggyCubesGameScene.LevelObjectiveType.BeatScore);
            this.scoreLabel.text = rawLevelData.scoreBronze.ToString();
        }

        for (int i = 0; i < this.items.Count; i++)
        {
            this.items[i].SetActive(i < this.itemIds.Count);
        }

        this.UpdateCollectCubeData();
    }

    /// <summary>
    /// Shows, for each goal, how many are still to collect in the level being played.
    /// </summary>
    public void UpdateCollectCubeData()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;

        for (int i = 0; i < this.itemIds.Count && i < this.items.Count; i++)
        {
            string id = this.itemIds[i];
            int collected = 0;
            if (gameScene != null && gameScene.DCGameStats != null)
            {
                collected = id.StartsWith("Cube")
                    ? gameScene.DCGameStats.GetStat(gameScene.GetStatIndex(int.Parse(id.Substring(4))))
                    : gameScene.DCGameStats.GetObjectiveStat(id);
            }

            Text label = this.items[i].GetComponentInChildren<Text>(true);
            if (label != null)
            {
                label.text = Mathf.Max(0, this.goals[id] - collected).ToString();
            }
        }

        if (this.scoreLabel != null && gameScene != null && gameScene.DCGameStats != null && this.objectiveType == DiggyCubesGameScene.LevelObjectiveType.BeatScore)
        {
            this.scoreLabel.text = gameScene.DCGameStats.Score + "/" + gameScene.DCLevelDataProperty.scoreObjective;
        }
    }

    /// <summary>
    /// The world position of the item of the given goal, or the grid's own position when it has none.
    /// </summary>
    public Vector3 GetObjectivePosition(string id)
    {
        int index = this.itemIds.IndexOf(id);
        if (index >= 0 && index < this.items.Count)
        {
            return this.items[index].transform.position;
        }

        return this.transform.position;
    }

    private void AddGoal(string id, int count)
    {
        this.itemIds.Add(id);
        this.goals[id] = count;
    }
}
