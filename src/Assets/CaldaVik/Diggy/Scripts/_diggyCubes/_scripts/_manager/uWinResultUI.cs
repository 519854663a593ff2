using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen of a won level: its score, stars and objectives; saves the player's progress and leads to the
/// map or the next level.
/// </summary>
public class uWinResultUI : uGUIScreen
{
    [SerializeField] private Text scoreLabel;
    [SerializeField] private Text levelLabel;
    [SerializeField] private List<GameObject> stars = new List<GameObject>();
    [SerializeField] private uEndGameObjectiveGrid objectiveGrid;

    private int starCount;

    /// <summary>
    /// Saves the level's high score and unlocks the next level.
    /// </summary>
    public void UpdateUserProgress()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
        int score = gameScene.DCGameStats.Score;

        PlayerProfile.GetInstance().SetHighScoreForCurrentLevelBeingPlayed(score);
        PlayerProfile.GetInstance().UnlockNextlevel();
        DCQuestManager.GetInstance().TrackLevelCompletionPlease(PlayerProfile.GetInstance().SelectedLevel);

        this.starCount = this.GetStarCount(gameScene, score);
    }

    /// <summary>
    /// Shows the score, the stars earned and the objectives of the level.
    /// </summary>
    public void SetupUI()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
        int score = gameScene.DCGameStats.Score;
        this.starCount = this.GetStarCount(gameScene, score);

        if (this.scoreLabel != null)
        {
            this.scoreLabel.text = score.ToString();
        }
        if (this.levelLabel != null)
        {
            this.levelLabel.text = PlayerProfile.GetInstance().SelectedLevel.ToString();
        }
        for (int i = 0; i < this.stars.Count; i++)
        {
            this.stars[i].SetActive(i < this.starCount);
        }
        if (this.objectiveGrid != null)
        {
            this.objectiveGrid.SetupObjectiveGrid();
        }
    }

    public void OnNextClicked()
    {
        DiggyCubesGameScene.Instance.GoToMap();
    }

    private int GetStarCount(DiggyCubesGameScene gameScene, int score)
    {
        DiggyCubesGameScene.DCLevelData levelData = gameScene.DCLevelDataProperty;
        int count = 1;
        if (score >= levelData.scoreSilver)
        {
            count++;
        }
        if (score >= levelData.scoreGold)
        {
            count++;
        }
        return count;
    }
}
