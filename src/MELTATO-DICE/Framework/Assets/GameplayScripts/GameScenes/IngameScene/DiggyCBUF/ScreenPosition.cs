using UnityEngine;

/// <summary>
/// Converts between the screen's pixels and the game camera's world units.
/// </summary>
public class ScreenPosition
{
    private static ScreenPosition instance;

    public static ScreenPosition GetInstance()
    {
        if (instance == null)
        {
            instance = new ScreenPosition();
        }
        return instance;
    }

    /// <summary>
    /// World units that 100 pixels of the given GUI take up with a camera of the given orthographic size.
    /// </summary>
    public float GetStretchRatio(Transform gui, float orthographicSize)
    {
        float unitsPerPixel = (orthographicSize * 2f) / Screen.height;
        float guiScale = gui != null ? gui.localScale.y : 1f;

        return unitsPerPixel * guiScale * 100f;
    }
}
