/*
 * Keeps a text label showing the player's pearls, set on Awake and refreshed each time
 * UpdatePearls is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class WinScreenAnimationEventPearlLabelUpdate : MonoBehaviour {
    [SerializeField] Text pearlLabel = null;

    void Awake() {
        pearlLabel.text = PlayerProfile.GetInstance().Pearls.ToString();
    }

    public void UpdatePearls() {
        pearlLabel.text = PlayerProfile.GetInstance().Pearls.ToString();
    }
}
