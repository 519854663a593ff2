/*
 * Shows one of a list of pufferfish images as a fill meter for the combo bomb. The bomb can be
 * triggered only while the last (full) image is showing, and the meter resets to empty afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboBombButton : MonoBehaviour {
	
	[SerializeField] private DCComboBomb comboBombManager;
	[SerializeField] private List<GameObject> pufferFishStates;
	
	private int currentIndex;
	
	private void Awake() {
		UpdatePercentageFull(0);
	}
	
	public void ActivateBomb() {
		if(currentIndex == pufferFishStates.Count - 1) {
			comboBombManager.MarkToTrigger();
			UpdatePercentageFull(0);
		}
	}
	
	// percentage is from 0 to 1
	public void UpdatePercentageFull(float percentage) {
		// Example with 5 states: 0.5 gives 2.5, which rounds to 2 (RoundToInt rounds halves to
		// even). 0.9 gives 4.5, which rounds to 4, the full state. 1.0 gives 5, which is clamped
		// to 4.
		currentIndex = Mathf.RoundToInt(pufferFishStates.Count * percentage);
		currentIndex = Mathf.Clamp(currentIndex, 0, pufferFishStates.Count - 1);
		
		for (int i = 0; i < pufferFishStates.Count; ++i) {
			if(i != currentIndex) {
				pufferFishStates[i].SetActive(false);
			} else {
				pufferFishStates[i].SetActive(true);
			}
		}
	}
	
	private void OnDestroy() {
		comboBombManager = null;
		
		pufferFishStates.Clear();
		pufferFishStates = null;
	}
}
