using UnityEngine;

/// <summary>
/// The camera of the game scene's background.
/// </summary>
public class ParallaxCamera : MonoBehaviour
{
}
