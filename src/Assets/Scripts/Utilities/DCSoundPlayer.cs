/*
 * Plays its configured sound effect only when a MapTutorial instance exists and is not in its
 * tutorial.
 */
using UnityEngine;

public class DCSoundPlayer : MonoBehaviour {
    [SerializeField] private string soundId;
	
    public void PlaySound() {
        if(MapTutorial.Instance == null || MapTutorial.Instance.IsInTutorial) {
            return;
        }
        DCSoundManager.GetInstance().PlaySfx(soundId);
    }
}
