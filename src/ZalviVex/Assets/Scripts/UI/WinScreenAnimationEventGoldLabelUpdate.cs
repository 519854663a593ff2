/*
 * Keeps a text label showing the player's gold, set on Awake and refreshed each time UpdateGold is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class WinScreenAnimationEventGoldLabelUpdate : MonoBehaviour {
    [SerializeField] Text goldLabel = null;

    void Awake() {
        goldLabel.text = PlayerProfile.GetInstance().GetGold().ToString();
    }

    public void UpdateGold() {
        goldLabel.text = PlayerProfile.GetInstance().GetGold().ToString();
    }
}
