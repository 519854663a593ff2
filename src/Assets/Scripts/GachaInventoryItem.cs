/*
 * One helper inventory slot. Assigning AssignedGachapon updates the helper sprite name, with a
 * "_MAX" suffix once the profile level reaches the data's maxLevel, and rewrites the level label.
 * Initialize sets the active icon, the lock panels and the level text.
 */
using UnityEngine;

public class GachaInventoryItem : MonoBehaviour {

	[SerializeField]
	private string assignedGachapon;
	[SerializeField]
	private UISprite activeIcon;
	[SerializeField]
	private UISprite activeHighlight;
	[SerializeField]
	private UISprite helperSprite;
	[SerializeField]
	private UISprite helperOffSprite;
	[SerializeField]
	private UILabel helperLevel;
	[SerializeField]
	private GameObject panelAsUnlocked;
	[SerializeField]
	private GameObject panelAsLocked;

	private bool isLocked = true;

	public string AssignedGachapon {
		get {
			return assignedGachapon;
		}
		set {
			assignedGachapon = value;
			
			UpdateGachaponView();
		}
	}

	public UISprite HelperOffSprite {
		get {
			return helperOffSprite;
		}
	}
	
	public void UpdateGachaponView() {
		// An empty id skips the data lookup and gives an empty sprite name, but the label still
		// reads the profile level for it.
		if(assignedGachapon != string.Empty) {
			int level = PlayerProfile.GetInstance().GetGachaponLevel(assignedGachapon);
			int maxLevel = DCGachaponDataManager.GetInstance().GetGachaponData(assignedGachapon).maxLevel;
			// For example, level 5 with maxLevel 5 uses sprite "ID_MAX", while level 4 uses "ID".
			if(level >= maxLevel) {
				helperSprite.spriteName = assignedGachapon + "_MAX";
			}
			else {
				helperSprite.spriteName = assignedGachapon;
			}
		}
		else {
			helperSprite.spriteName = assignedGachapon;
		}
		
		helperLevel.text = "LVL. " + PlayerProfile.GetInstance().GetGachaponLevel(assignedGachapon);
	}

	public bool IsLocked {
		get {
			return isLocked;
		}
	}

	void Awake() {
		
	}

	void OnDestroy() {
		activeIcon = null;
		helperSprite = null;
		helperLevel = null;
	}

	public void Initialize(int levelNum = 1, bool isActive = false, bool isLocked = false) {
		SetAsActive(isActive);
		SetAsLocked(isLocked);
		helperLevel.text = "LV. " + levelNum;
	}

	public void SetAsActive(bool isActive) {
		// Alpha 1 or 0 shows or hides the icon while keeping its object active.
		activeIcon.alpha = isActive ? 1 : 0;
	}

	public void SetAsSelected(bool isSelected) {
		activeHighlight.alpha = isSelected ? 1 : 0;
	}

	/// <summary>
	/// The stored flag and the two panels stay in step, with exactly one panel active.
	/// </summary>
	public void SetAsLocked(bool isLocked) {
		this.isLocked = isLocked;
		if(this.isLocked) {
			panelAsUnlocked.SetActive(false);
			panelAsLocked.SetActive(true);
		}
		else {
			panelAsUnlocked.SetActive(true);
			panelAsLocked.SetActive(false);
		}
	}
}
