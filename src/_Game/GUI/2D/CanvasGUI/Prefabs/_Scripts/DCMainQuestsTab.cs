/*
 * Shows the current main quest: its goal text and icon, a claim or close button, and one view per
 * reward that has a positive amount. SetUpDisplay builds the view only once until didSetUp is
 * cleared. DCQuestScreen clears the flag on each show, and ClaimReward clears it after the quest
 * manager completes and rewards the quest, so the tab is rebuilt from whatever quest the manager
 * then reports as current.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCMainQuestsTab : MonoBehaviour {
	[SerializeField]
	private Text cmqDescriptionLabel;
	
	[SerializeField]
	private Image cmqLevelIcon;
	
	[SerializeField]
	private Image cmqStructureIcon;
	
	[SerializeField]
	private Image cmqPearlIcon;
	
	[SerializeField]
	private Image cmqShellIcon;
	
	[SerializeField]
	private Image cmqCoralIcon;
	
	[SerializeField]
	private Text cmqCoralReefRewardLabel;
	
	[SerializeField]
	private Text cmqPearlRewardLabel;
	
	[SerializeField]
	private Text cmqShellRewardLabel;
	
	[SerializeField]
	private Text cmqGoldRewardLabel;
	
	[SerializeField]
	private GameObject claimButton;
	
	[SerializeField]
	private GameObject closeButton;
	
	[SerializeField]
	private GameObject coralReefRewardView;
	
	[SerializeField]
	private GameObject pearlRewardView;
	
	[SerializeField]
	private GameObject shellRewardView;
	
	[SerializeField]
	private GameObject goldRewardView;
	
	/// <summary>
	/// Filled in SetUpDisplay from the quest manager's CurrentMainQuest, and used for both the goal
	/// text and the reward amounts.
	/// </summary>
	private DCQuestData cmq;
	private DCQuestData nmq;
	
	/// <summary>
	/// Public so the owning screen can clear it and force a rebuild.
	/// </summary>
	public bool didSetUp;
	
	private void Start() {
		SetUpDisplay();
	}
	
	public void SetUpDisplay() {
		// A repeated call is a no-op while the flag is set.
		if(didSetUp) {
			return;
		}
		
		didSetUp = true;
		cmq = DCQuestManager.GetInstance().CurrentMainQuest;
		// A completed quest swaps the close button for the claim button and replaces the goal text
		// with the completion message.
		if(DCQuestManager.GetInstance().IsMainQuestComplete()) {
			claimButton.SetActive(true);
			closeButton.SetActive(false);
			SetCurrentIcon(IconMode.ClaimReward);
			cmqDescriptionLabel.text = "MISSION COMPLETE!";
		} else {
			claimButton.SetActive(false);
			closeButton.SetActive(true);
			
			// Goals are checked in a fixed order: level, structure, pearls, shells, coral reef.
			// Only the first one found is shown. A quest with levelGoal 0 and pearlGoal 5 shows
			// "COLLECT 5 PEARLS!". If no goal matches, the label and icons keep what they showed
			// before.
			if(cmq.levelGoal > 0) {
				SetCurrentIcon(IconMode.BeatLevel);
				cmqDescriptionLabel.text = "BEAT LEVEL " + cmq.levelGoal + "!";
			} else if(!string.IsNullOrEmpty(cmq.structureGoal)) {
				SetCurrentIcon(IconMode.Build);
				cmqDescriptionLabel.text = "BUILD THE " + cmq.structureGoal + "!";
			} else if(cmq.pearlGoal > 0) {
				SetCurrentIcon(IconMode.CollectPearl);
				cmqDescriptionLabel.text = "COLLECT " + cmq.pearlGoal + " PEARLS!";
			} else if(cmq.shellGoal > 0) {
				SetCurrentIcon(IconMode.CollectShell);
				cmqDescriptionLabel.text = "COLLECT " + cmq.shellGoal + " SHELLS!";
			} else if(cmq.coralReefGoal > 0) {
				SetCurrentIcon(IconMode.CollectCoralReef);
				cmqDescriptionLabel.text = "COLLECT " + cmq.coralReefGoal + " CORAL REEF!";
			}
		}
		
		// Each reward view is shown only when its amount is above zero. Its label is written only
		// in that case, so a hidden view may hold an old number.
		if(cmq.coralReefReward > 0) {
			cmqCoralReefRewardLabel.text = cmq.coralReefReward.ToString();
			coralReefRewardView.gameObject.SetActive(true);
		} else {
			coralReefRewardView.gameObject.SetActive(false);
		}
		
		if(cmq.pearlReward > 0) {
			cmqPearlRewardLabel.text = cmq.pearlReward.ToString();
			pearlRewardView.gameObject.SetActive(true);
		} else {
			pearlRewardView.gameObject.SetActive(false);
		}
		
		if(cmq.shellReward > 0) {
			cmqShellRewardLabel.text = cmq.shellReward.ToString();
			shellRewardView.gameObject.SetActive(true);
		} else {
			shellRewardView.gameObject.SetActive(false);
		}
		
		if(cmq.goldReward > 0) {
			cmqGoldRewardLabel.text = cmq.goldReward.ToString();
			goldRewardView.gameObject.SetActive(true);
		} else {
			goldRewardView.gameObject.SetActive(false);
		}
	}
	
	public void ClaimReward() {
		// Completion and reward go through the quest manager first, and the view is then rebuilt
		// from the manager's new current main quest.
		DCQuestManager.GetInstance().CompleteAndRewardMainQuestPlease();
		didSetUp = false;
		SetUpDisplay();
	}
	
	/// <summary>
	/// All five goal icons are hidden first, so at most one is visible afterwards. ClaimReward
	/// turns none back on and only logs an error.
	/// </summary>
	private void SetCurrentIcon(IconMode pIconMode) {
		cmqLevelIcon.gameObject.SetActive(false);
		cmqStructureIcon.gameObject.SetActive(false);
		cmqPearlIcon.gameObject.SetActive(false);
		cmqShellIcon.gameObject.SetActive(false);
		cmqCoralIcon.gameObject.SetActive(false);
		switch(pIconMode) {
		
            case IconMode.BeatLevel: cmqLevelIcon.gameObject.SetActive(true); break;
            case IconMode.Build: cmqStructureIcon.gameObject.SetActive(true); break;
            case IconMode.CollectCoralReef: cmqCoralIcon.gameObject.SetActive(true); break;
            case IconMode.CollectPearl: cmqPearlIcon.gameObject.SetActive(true); break;
            case IconMode.CollectShell: cmqShellIcon.gameObject.SetActive(true); break;
            case IconMode.ClaimReward: Debug.LogError("TODO: Claim reward icon"); break;
        }
	}
	
	private enum IconMode {
		BeatLevel = 0,
		Build = 1,
		CollectCoralReef = 2,
		CollectPearl = 3,
		CollectShell = 4,
		ClaimReward = 5,
	}
}
