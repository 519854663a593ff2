using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Overlay for a structure under construction. It counts down the build time and completes the
/// build when it reaches zero.
/// </summary>
public class DCUnderConstructionButton : MonoBehaviour {
	
	[SerializeField]
	private DCMapStructureButton mapStructButt;

	[SerializeField]
	
	private Text timerText;
	public string GetTimeString () {
		return timerText.text;
	}

	[SerializeField]
	private GameObject viewObject;
	private Image fillImage;
	private float iconFillAmount;
	public float IconFillAmount {
		get {
			return this.iconFillAmount;
		}
		set {
			this.iconFillAmount = value;
			// fillImage may be unset; in that case only the stored value changes.
			if(this.fillImage != null) {
				this.fillImage.fillAmount = this.iconFillAmount;
			}
		}
	}

	public bool isBuildTimeOver;
	private float timeFill;
	public float TimeFill {
		get {
			return this.timeFill;
		}
		set {
			this.timeFill = value;
			// The total comes from the structure's build time. With 3600 s total and 900 s left,
			// the fill is 0.75.
			float COOLDOWN_SECONDS = DCStructureDataManager.GetInstance().GetStructureData(this.mapStructButt.Structure.StructureData.structureId).buildTimeInSeconds;
			IconFillAmount = 1f - (this.timeFill / COOLDOWN_SECONDS);

			this.timerText.text = DCConvertFloatToTimeText.Convert(this.timeFill);
			
			if(this.timeFill <= 0f) {
				// Setting the flag first stops Update from subtracting again. The count of 3
				// advances the tutorial three steps when the tutorial check applies.
				isBuildTimeOver = true;
				CompleteBuildNow(true, 3);
			}
		}
	}
	
	public DCStructureData GetStructureData() {
		return this.mapStructButt.Structure.StructureData;
	}
	
	public void Initialize() {
		this.timerText.text = string.Empty;
		LoadTimeFillFromSave();
	}
	
	/// <summary>
	/// This is where we get the rewards of the structure after build time countdown is done or user choose to pay full price for it.
	/// 1. Update quests.
	/// 2. Update structure build status = true.
	/// 3. Add unlocked pet to PUB inventory.
	/// 4. Save.
	/// </summary>
	public void CompleteBuildNow(bool fromTimer, int forceProgressCount = 0) {
		// Activate force tut here (if tutorial is "in progress" and tutorial ref structure is same as build structure)
		if(TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.TutorialTarget == "BuildPufferHome" && fromTimer) {
			// The tutorial advances only for timer completion during BuildPufferHome.
			// LoadDataFromSave passes no count, so nothing advances on that path.
			for(int i = 0; i < forceProgressCount; i++) {
				TutorialSystem.Instance.ForceProgressTutorial();
			}
		}

		// Build status is recorded before quest tracking and the pet reward.
		DCStructureData structureData = this.mapStructButt.Structure.StructureData;
		
		// 2
		PlayerProfile.GetInstance().SetStructureBuildStatus(structureData.structureId, true);
		
		// 1
		// Check if the structure being built is a quest structure
		DCQuestManager.GetInstance().TrackStructureConstructionPlease(structureData.structureId);
		
		// 3
		if(!string.IsNullOrEmpty(structureData.unlockedPet)) {
			PlayerProfile.GetInstance().AddPUBToInventory(structureData.unlockedPet);

            // If not yet equipped, put the PUB into an empty or free slot
            List<string> equipped = new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());
            // The pet is equipped only if it is not already. It fills the first empty slot,
            // otherwise it is appended while slots remain; with all slots full, the list is
            // written back unchanged.
            if (!equipped.Contains(structureData.unlockedPet)) {
                if (equipped.Contains(string.Empty)) {
                    int idx = equipped.IndexOf(string.Empty);
                    equipped[idx] = structureData.unlockedPet;

                } else if(equipped.Count < PlayerProfile.GetInstance().GetNumberOfPubSlots()){ 
					equipped.Add(structureData.unlockedPet);
                
				}

                PlayerProfile.GetInstance().SetEquippedGachapon(equipped.ToArray());
            }
		}	
		
		// Return first to the main map since right now we are still the
		// DcBuildScreen screen
		uGUIScreenManager.GetInstance().Show("MapHUD", false);
		
		PlayerProfile.GetInstance().PrintOutGachaponInventory();
		
		// 4A
		this.mapStructButt.Structure.SetIsAlreadyBuilt();
		// Hiding clears isShown, which stops this overlay's countdown before collector mode takes
		// over.
		Hide();
		this.mapStructButt.SetButtonModeToCollector();
		// Saved once, after every profile change above.
		PlayerProfile.GetInstance().Save();
        	
		// 5A
		// Start manual tutorial checker
		if(TutorialSpecialConditions.IsExtraManaTutorial()) {
			TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "BuyExtraMana");
			if(TutorialSystem.Instance.HasActiveTutorial) {
				TutorialSystem.Instance.StartTutorial();
			}	
		} else if(TutorialSpecialConditions.IsPUBSlotTutorial()) {
			TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "BuyPUBThirdSlot");
			if(TutorialSystem.Instance.HasActiveTutorial) {
				TutorialSystem.Instance.StartTutorial();
			}	
		}
	}
	
	public void ShowBuildSpeedUpScreen() {
		
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCUnderConstructionButton", "ShowBuildSpeedUpScreen"))) {
			DCBuildSpeedUpScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("BuildSpeedUpScreen") as DCBuildSpeedUpScreen;
			// The speed-up screen receives this button before it is shown.
			screen.SetData(this);
			uGUIScreenManager.GetInstance().AnimationSafeShow("BuildSpeedUpScreen");
		}
	}

	private bool isShown = false;
	public void Show() {
		this.viewObject.SetActive(true);
		isShown = true;
	}
	
	public void Hide() {
		this.viewObject.SetActive(false);
		isShown = false;
	}

	private void Update() {
		// Counts down only while visible and not yet finished.
		if(isBuildTimeOver == false && isShown) {
			TimeFill -= Time.deltaTime;
		}
	}
	
	private void LoadTimeFillFromSave() {
		TimeFill = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(this.mapStructButt.Structure.StructureData.structureId);
	}
	
	private void OnEnable() {
		try {	
			LoadTimeFillFromSave();
		} catch (System.Exception e) {
			Debug.LogWarning("Error loading time fill from save.");
		}
	}
	
	void OnApplicationFocus( bool focusStatus ) {	
		// Resyncs from the save on focus changes, but only while visible.
		if(isShown)
			LoadTimeFillFromSave();
    }
	
	public void SetButtonViewName(string newName) {
		this.viewObject.name = newName;
	}
}
