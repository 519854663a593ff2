using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ribbon that shows the level's objective when the level starts, then hides itself.
/// </summary>
public class IngameBriefingScreen : uGUIScreen
{
    [SerializeField] private Text objectiveLabel;
    [SerializeField] private float displayTime = 2f;

    private Action onExit;

    /// <summary>
    /// Fills the ribbon with the objective message of the level.
    /// </summary>
    public void Initialize()
    {
        RawDCLevelData rawData = AdventureMapLoader.GetInstance().GetRawDCLevelData(PlayerProfile.GetInstance().SelectedLevel);
        if (this.objectiveLabel != null && rawData != null)
        {
            this.objectiveLabel.text = rawData.levelObjectiveMessage;
        }
    }

    /// <summary>
    /// Shows the ribbon; it hides after its display time and then calls onExit.
    /// </summary>
    public void Show(Action onExit)
    {
        this.onExit = onExit;
        this.Show();
        this.StartCoroutine(this.HideAfterDisplay());
    }

    private IEnumerator HideAfterDisplay()
    {
        yield return new WaitForSeconds(this.displayTime);

        this.Hide();
        if (this.onExit != null)
        {
            Action exit = this.onExit;
            this.onExit = null;
            exit();
        }
    }
}
