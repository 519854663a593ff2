using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen of a lost level: its score and objectives; retry or back to the map.
/// </summary>
public class uLoseResultUI : uGUIScreen
{
    [SerializeField] private Text scoreLabel;
    [SerializeField] private Text levelLabel;
    [SerializeField] private uEndGameObjectiveGrid objectiveGrid;

    public void SetupUI()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;

        if (this.scoreLabel != null)
        {
            this.scoreLabel.text = gameScene.DCGameStats.Score.ToString();
        }
        if (this.levelLabel != null)
        {
            this.levelLabel.text = PlayerProfile.GetInstance().SelectedLevel.ToString();
        }
        if (this.objectiveGrid != null)
        {
            this.objectiveGrid.SetupObjectiveGrid();
        }
    }

    public void OnRetryClicked()
    {
        DiggyCubesGameScene.Instance.RetryLevel();
    }

    public void OnCloseClicked()
    {
        DiggyCubesGameScene.Instance.GoToMap();
    }
}
