/*
 * Shows one of three gacha markers on the map from player progress: trapped while the last
 * unlocked level is below levelUnlocked, otherwise waiting until the homeId structure is built,
 * then at home.
 */
using UnityEngine;

public class MapGachaData : MonoBehaviour {

	[SerializeField]
	private GameObject trappedGacha;
	[SerializeField]
	private GameObject waitingGacha;
	[SerializeField]
	private GameObject atHomeGacha;

	[SerializeField]
	private int levelUnlocked;
	[SerializeField]
	private string homeId = string.Empty;

	// Use this for initialization
	void Start () 
	{
		trappedGacha.SetActive(false);
		waitingGacha.SetActive(false);
		atHomeGacha.SetActive(false);

		int lastUnlockedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		bool isBuilt = PlayerProfile.GetInstance().IsStructureBuilt(homeId);

		// For levelUnlocked 5: last level 4 shows trapped; level 5 with the structure unbuilt
		// shows waiting.
		trappedGacha.SetActive( lastUnlockedLevel < levelUnlocked);
		waitingGacha.SetActive( lastUnlockedLevel >= levelUnlocked && isBuilt == false);
		atHomeGacha.SetActive( lastUnlockedLevel >= levelUnlocked && isBuilt == true);
	}
}
