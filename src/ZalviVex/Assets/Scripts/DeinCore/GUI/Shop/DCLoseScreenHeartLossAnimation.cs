/*
 * Shows the player's heart count in a text label, read once on Awake and read again each time
 * UpdateHeartLabel is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCLoseScreenHeartLossAnimation : MonoBehaviour {
    [SerializeField] Text heartNumberLabel = null;

    void Awake() {
        heartNumberLabel.text = PlayerProfile.GetInstance().GetHearts().ToString();
    }

    public void UpdateHeartLabel() {
        heartNumberLabel.text = PlayerProfile.GetInstance().GetHearts().ToString();
    }

}
