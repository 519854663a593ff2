/*
 * Builds the egg hatching screen from the pet id, name and rarity held in
 * EggHatchingScreenCommunicator. Initialize, run from Start, adds the pet to the inventory, places
 * its prefab under displayParent, and picks the new-pet or level-up panel and the super or normal
 * egg animations. Tap swaps the before-tap view for the after-tap view and starts the pet appear
 * animation two seconds later. GoBackToInventory sets a flag on the communicator and changes scene
 * to the map.
 */
using UnityEngine;
using System.Collections;

public class DCEggHatchingScreen: MonoBehaviour {
	
	[SerializeField]
	private GameObject beforeTap;
	[SerializeField]
	private GameObject afterTap;
	[SerializeField]
	private GameObject fishAppearAnim;

	[SerializeField]
	private GameObject newFish;
	[SerializeField]
	private GameObject levelUpFish;
	[SerializeField]
	private GameObject animEggSuper;
	[SerializeField]
	private GameObject animEggNormal;
	[SerializeField]
	private GameObject animEggExcitedSuper;
	[SerializeField]
	private GameObject animEggExcitedNormal;
	
	[SerializeField]
	private UILabel newFishLabel;
	[SerializeField]
	private UILabel fishNameLabel;
	[SerializeField]
	private UILabel oldLevelLabel;
	[SerializeField]
	private UILabel newLevelLabel;
	
	[SerializeField]
	private GameObject displayParent;

	/// <summary>
	/// These defaults are overwritten by Initialize from the communicator.
	/// </summary>
	private string gachaponId = "PUFFER_FISH";
	private string gachaponName = "Puffer Fish";
	private bool isNewGachapon = true;
	
	void Start() {
		Initialize();
	}

	/// <summary>
	/// Hides the transition handler's active screen only when a handler exists.
	/// </summary>
	void OnLevelWasLoaded() {
		if(BCTransitionHandler.Instance != null) {
			BCTransitionHandler.Instance.HideActiveScreen();
		}
	}
	
	void Initialize() {
		gachaponId = EggHatchingScreenCommunicator.GetInstance().GachaponId;
		gachaponName = EggHatchingScreenCommunicator.GetInstance().GachaponName;
		GachaponRarity rarity = EggHatchingScreenCommunicator.GetInstance().Rarity;
		
		string fishPrefabString = "Prefabs/Gachapon/" + gachaponId;
		PlayerProfile.GetInstance().AddPUBToInventory(gachaponId);
		
		// The level is read after the add call; 1 or below counts as a new pet, anything higher as
		// a level-up.
		int previousLevel = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
		if(previousLevel <= 1) {
			// display new
			isNewGachapon = true;
		}
		else {
			// display level up
			isNewGachapon = false;
			DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);
			// At or above maxLevel the "_MAX" prefab is loaded instead, e.g. PUFFER_FISH becomes
			// Prefabs/Gachapon/PUFFER_FISH_MAX.
			if(previousLevel >= gachaponData.maxLevel)
			{
				fishPrefabString += "_MAX";
			}
			DCActivityFeedHelper.GetInstance().GachaLevelUp();
		}
		
		GameObject go = Resources.Load(fishPrefabString) as GameObject;
		GameObject go2 = Object.Instantiate(go) as GameObject;
		go2.transform.parent = displayParent.transform;
		go2.transform.localScale = new Vector3(300f, 300f, 300f);
		go2.transform.localPosition = Vector3.zero;
		// Gives the instance and all its children displayParent's layer.
		MapHud.SetLayerRecursively(go2, displayParent.layer);
		
		if(isNewGachapon) {
			newFish.SetActive(true);
			levelUpFish.SetActive(false);
			
			// A rarity other than these three leaves the label text as it was.
			switch(rarity) {
			case GachaponRarity.Common:
				newFishLabel.text = "NEW PET!";
				break;
			case GachaponRarity.Rare:
				newFishLabel.text = "NEW RARE PET!";
				break;
			case GachaponRarity.Super:
				newFishLabel.text = "NEW SUPER PET!";
				break;
			}
		}
		else {
			newFish.SetActive(false);
			levelUpFish.SetActive(true);
			
			// Shows the current level minus one, clamped to at least 1. For example, level 3 gives
			// "Level 2" then "Level 3", and level 1 gives "Level 1" for both.
			oldLevelLabel.text = "Level " + Mathf.Clamp(PlayerProfile.GetInstance().GetGachaponLevel(gachaponId) - 1, 1, PlayerProfile.GetInstance().GetGachaponLevel(gachaponId));
			newLevelLabel.text = "Level " + PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
		}
		
		fishNameLabel.text = gachaponName;
		
		// Each egg animation pair has exactly one member active, chosen by isSuperEgg.
		if(EggHatchingScreenCommunicator.GetInstance().isSuperEgg) {
			animEggSuper.SetActive(true);
			animEggNormal.SetActive(false);
			animEggExcitedSuper.SetActive(true);
			animEggExcitedNormal.SetActive(false);
		}
		else {
			animEggSuper.SetActive(false);
			animEggNormal.SetActive(true);
			animEggExcitedSuper.SetActive(false);
			animEggExcitedNormal.SetActive(true);
		}
	}
	
	/// <summary>
	/// Activates the fish appear anim.
	/// </summary>
	/// <returns>The fish appear anim.</returns>
	IEnumerator ActivateFishAppearAnim() {
		yield return new WaitForSeconds(2f);
		
		afterTap.SetActive(false);
		fishAppearAnim.SetActive(true);
	}
	
	/// <summary>
	/// Goes back to inventory.
	/// </summary>
	public void GoBackToInventory() {
		// The flag is set on the singleton before the scene change so the next scene can read it.
		EggHatchingScreenCommunicator.GetInstance().isFromHatchingScreen = true;
		SceneTransitionManager.ChangeScene("AdventureMap_BC2", false);
	}
	
	public void Tap() {
		beforeTap.SetActive(false);
		afterTap.SetActive(true);

		StartCoroutine(ActivateFishAppearAnim());
	}
}
