using UnityEngine;

/// <summary>
/// The Pre-Roulette Screen as DCRouletteState shows it: its DCPreRouletteScreen fills in the level's score or
/// objectives, the hearts and the gold each time it shows.
/// </summary>
public class uPreRouletteScreen : uGUIScreen
{
    public override void Show()
    {
        base.Show();
        GetComponent<DCPreRouletteScreen>().Show();
    }
}
