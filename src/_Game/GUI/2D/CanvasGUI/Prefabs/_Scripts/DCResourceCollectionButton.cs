/*
 * Drives the collection view of a built structure. A cooldown countdown fills a radial icon for
 * the structure's selected resource. When the countdown reaches zero, a tap pays out that resource
 * and restarts the cooldown. The remaining time is read from the player profile on Initialize, on
 * enable and on focus change, and is then counted down in Update. Collecting stores a new ready
 * time, saves the profile and reloads the countdown from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DCResourceCollectionButton : MonoBehaviour {
	
	[SerializeField]
	private DCMapStructureButton mapStructButt;
	
	[SerializeField]
	private Image resourceIconCoralReef;
	
	[SerializeField]
	private Image resourceIconPearl;
	
	[SerializeField]
	private Image resourceIconShell;
	
	[SerializeField]
	private Text timerText;
	
	[SerializeField]
	private GameObject viewObject;
	
	[SerializeField]
	private GameObject resourceSelectButton;
	
	/// <summary>
	/// The one resource icon currently visible; ResetActiveImage picks it.
	/// </summary>
	private Image activeImage;
	
	private float iconFillAmount;
	public float IconFillAmount {
		get {
			return this.iconFillAmount;
		}
		// The active image is resolved lazily, so the fill can be set before Initialize has run.
		set {
			this.iconFillAmount = value;

			if(this.activeImage == null) {
				ResetActiveImage();
			}

			activeImage.fillAmount = this.iconFillAmount;
		}
	}
	
	/// <summary>
	/// While false, Update counts down and CollectResources ignores taps. The TimeFill setter sets
	/// it once time reaches zero.
	/// </summary>
	public bool isFull;
	
	private float timeFill;
	public float TimeFill {
		get {
			return this.timeFill;
		}
		set {
			this.timeFill = value;

			int COOLDOWN_SECONDS = GameConstants.STRUCTURE_COOLDOWN_SECONDS;
			// The fill grows as time runs out. With a 300-second cooldown and 120 seconds left,
			// the fill is 1 - 120/300 = 0.6.
			IconFillAmount = 1f - (this.timeFill / COOLDOWN_SECONDS);

			// Minutes and seconds are truncated to whole numbers: 125.7 seconds shows "02:05".
			this.timerText.text = ((int)this.timeFill / 60).ToString("00") + ":" + ((int)this.timeFill % 60).ToString("00");
			
			// At or below zero the structure counts as full, and the timer text changes to the
			// collect prompt.
			if(this.timeFill <= 0f) {
				isFull = true;
				this.timerText.text = "COLLECT!";
			}
		}
	}
	
	private void ResetActiveImage() {
		// Exactly one icon is activated for the three known resource types. Any other type leaves
		// activeImage as it was.
		switch(this.mapStructButt.ResourceTypeProp) {
			case ResourceType.CoralReef:
				this.resourceIconCoralReef.gameObject.SetActive(true);
				this.resourceIconPearl.gameObject.SetActive(false);
				this.resourceIconShell.gameObject.SetActive(false);
				this.activeImage = this.resourceIconCoralReef;
			break;
			
			case ResourceType.Pearl:
				this.resourceIconCoralReef.gameObject.SetActive(false);
				this.resourceIconPearl.gameObject.SetActive(true);
				this.resourceIconShell.gameObject.SetActive(false);
				this.activeImage = this.resourceIconPearl;
			break;
			
			case ResourceType.Shell:
				this.resourceIconCoralReef.gameObject.SetActive(false);
				this.resourceIconPearl.gameObject.SetActive(false);
				this.resourceIconShell.gameObject.SetActive(true);
				this.activeImage = this.resourceIconShell;
			break;
		}
		
		this.activeImage.fillClockwise = true;
		this.activeImage.fillMethod = Image.FillMethod.Radial360;
	}
	
	public void Initialize() {
		
		// Based on structure activate the correct image
		ResetActiveImage();
		this.timerText.text = string.Empty;
		// The image is chosen before the saved time is loaded, because setting TimeFill writes to
		// the active image's fill.
		LoadTimeFillFromSave();
	}
	
	public void CollectResources() {

		// The same tutorial gate as the other structure buttons: it passes when there is no
		// tutorial system, when no tutorial is running, or when the tutorial accepts this click.
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCResourceCollectionButton", "CollectResources"))) {
			if(this.isFull == false) {
				return;
			}
			
			int COOLDOWN_SECONDS = GameConstants.STRUCTURE_COOLDOWN_SECONDS;
			
			// Marked not full before paying out.
			SetNotFull();
			
			DCStructureData data = this.mapStructButt.Structure.StructureData;
			// Pearls are added to the profile and the pearl counter in the UI is updated. Shells
			// are reported to the quest manager instead. CoralReef has no case here, so only the
			// cooldown restarts.
			switch(this.mapStructButt.ResourceTypeProp) {
			case ResourceType.Pearl:
				PlayerProfile.GetInstance().Pearls += data.pearlProdRate;
				UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
				break;
			case ResourceType.Shell:
				DCQuestManager.GetInstance().TrackCollectionOfShellsPlease(data.shellProdRate);
				break;
			}
			
			// The ready time is the local clock now plus the cooldown. Storing it and saving
			// before LoadTimeFillFromSave makes the countdown restart from the full cooldown.
			DateTime timeReady = DateTime.Now;
			timeReady = timeReady.AddSeconds(COOLDOWN_SECONDS);
			PlayerProfile.GetInstance().SetStructureBuildStatus(this.mapStructButt.Structure.StructureData.structureId, timeReady);
			PlayerProfile.GetInstance().Save();
			
        	LoadTimeFillFromSave();		
		}
	}
	
	public void SetNotFull() {
		isFull = false;
	}
	
	public void SetFull() {
		isFull = true;
	}
	
	public void Show() {
		viewObject.SetActive(true);
		
		if(this.mapStructButt.Structure.StructureData.DoesProduceMoreThanOneResource()) {
			resourceSelectButton.SetActive(true);
		} else {
			resourceSelectButton.SetActive(false);
		}
	}
	
	public void Hide() {
		viewObject.SetActive(false);
	}
	
	private void Start() {
	}

	/// <summary>
	/// Counts down once per frame until the setter marks the structure full.
	/// </summary>
	private void Update() {
		if(this.isFull == false) {
			TimeFill -= Time.deltaTime;
		}
	}
	
	private void LoadTimeFillFromSave() {
		TimeFill = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(this.mapStructButt.Structure.StructureData.structureId);
	}
	
	private void OnEnable() {
		// Any exception while reading the saved time is logged as a warning and not thrown.
		try {	
			LoadTimeFillFromSave();
		} catch (Exception e) {
			Debug.LogWarning("Error loading time fill from save.");
		}
	}
	
	/// <summary>
	/// Recomputes the remaining time from the saved ready time, so time that passed without frame
	/// updates is accounted for.
	/// </summary>
	void OnApplicationFocus( bool focusStatus ) {	
		LoadTimeFillFromSave();
    }
	
	public void SetButtonViewName(string newName) {
		this.viewObject.name = newName;
	}
}
