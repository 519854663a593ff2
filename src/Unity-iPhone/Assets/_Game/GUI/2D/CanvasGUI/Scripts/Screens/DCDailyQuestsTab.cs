using UnityEngine;
using UnityEngine.UI;

public class DCDailyQuestsTab : MonoBehaviour {
	[SerializeField]
	private Text dqDescriptionLabel;
	
	[SerializeField]
	private Text dqCoralReefRewardLabel;
	
	[SerializeField]
	private Text dqPearlRewardLabel;
	
	[SerializeField]
	private Text dqShellRewardLabel;
	
	[SerializeField]
	private Text dqGoldRewardLabel;
	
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
	
	private DCQuestData dq;
	
	public bool didSetUp;
	
	private void Start() {
		SetUpDisplay();
	}
	
	public void SetUpDisplay() {
		if(didSetUp) {
			return;
		}
		
		didSetUp = true;
		dq = DCQuestManager.GetInstance().CurrentDailyQuest;
		if(DCQuestManager.GetInstance().IsDailyQuestComplete()) {
			claimButton.SetActive(true);
			closeButton.SetActive(false);
			dqDescriptionLabel.text = "DAILY MISSION COMPLETE!";
		} else {
			claimButton.SetActive(false);
			closeButton.SetActive(true);
			
			if(dq.levelGoal > 0) {
				dqDescriptionLabel.text = "BEAT LEVEL " + dq.levelGoal + "!";
			} else if(dq.pearlGoal > 0) {
				dqDescriptionLabel.text = "COLLECT " + dq.pearlGoal + " PEARLS!";
			} else if(dq.shellGoal > 0) {
				dqDescriptionLabel.text = "COLLECT " + dq.shellGoal + " SHELLS!";
			} else if(dq.coralReefGoal > 0) {
				dqDescriptionLabel.text = "COLLECT " + dq.coralReefGoal + " CORAL REEF!";
			}
		}
		
		SetReward(dq.coralReefReward, dqCoralReefRewardLabel, coralReefRewardView);
		SetReward(dq.pearlReward, dqPearlRewardLabel, pearlRewardView);
		SetReward(dq.shellReward, dqShellRewardLabel, shellRewardView);
		SetReward(dq.goldReward, dqGoldRewardLabel, goldRewardView);
	}
	
	public void ClaimReward() {
		DCQuestManager.GetInstance().CompleteAndRewardDailyQuestPlease();
		didSetUp = false;
		SetUpDisplay();
	}
	
	private void SetReward(int reward, Text rewardLabel, GameObject rewardView) {
		if(reward > 0) {
			rewardLabel.text = reward.ToString();
			rewardView.SetActive(true);
		} else {
			rewardView.SetActive(false);
		}
	}
}
