using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The offer of more moves when none are left: shows the level's progress; add moves for gold, or close.
/// </summary>
public class NoMoreMovesUI : uGUIScreen
{
    [SerializeField] private Text scoreLabel;
    [SerializeField] private EndGameObjectiveGridUI objectiveGrid;
    [SerializeField] private GameObject getGoldView;

    public Action OnAddMovesCallback;
    public Action OnCloseCallback;

    public void InitializeDisplayedProgress(DiggyCubesGameScene gameScene)
    {
        if (this.scoreLabel != null)
        {
            this.scoreLabel.text = gameScene.DCGameStats.Score + "/" + gameScene.DCLevelDataProperty.scoreObjective;
        }
        if (this.objectiveGrid != null)
        {
            this.objectiveGrid.SetupObjectiveGrid(gameScene);
        }
        if (this.getGoldView != null)
        {
            this.getGoldView.SetActive(false);
        }
    }

    /// <summary>
    /// Shows that the player has too little gold, with the way to get more.
    /// </summary>
    public void ShowGetGold()
    {
        if (this.getGoldView != null)
        {
            this.getGoldView.SetActive(true);
        }
    }

    public void OnAddMovesClicked()
    {
        if (this.OnAddMovesCallback != null)
        {
            this.OnAddMovesCallback();
        }
    }

    public void OnCloseClicked()
    {
        if (this.OnCloseCallback != null)
        {
            this.OnCloseCallback();
        }
    }
}
