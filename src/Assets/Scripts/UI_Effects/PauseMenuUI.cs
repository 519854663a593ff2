using UnityEngine;

/// <summary>
/// The pause menu of a level.
/// </summary>
public class PauseMenuUI : DCUIComponent
{
    [SerializeField] private GameObject dim;

    /// <summary>
    /// Shows the menu without dimming the screen behind it.
    /// </summary>
    public void ShowWithoutDim()
    {
        if (this.dim != null)
        {
            this.dim.SetActive(false);
        }
        this.Show();
    }
}
