/*
 * Quest screen with two tabs, daily and main quests, where only one tab is active at a time. Each
 * time the screen is shown, it logs an analytics view, forces both tabs to rebuild and opens the
 * main quests tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCQuestScreen : uGUIScreen {
	
	[SerializeField]
	private DCDailyQuestsTab dailyQuestTab;
	
	[SerializeField]
	private DCMainQuestsTab mainQuestTab;
	
	protected override void Awake() {
		base.Awake();
		this.rectTransform = this.GetComponent<RectTransform>();
	}
	
	public override void Show() {
		base.Show();
		AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.QuestScreen,
						AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
		// Each tab's SetUpDisplay returns early while didSetUp is true. Clearing both flags makes
		// the next SetUpDisplay re-read the current quest data.
		dailyQuestTab.didSetUp = false;
		mainQuestTab.didSetUp = false;
		// The main quests tab is always the one shown first.
		GoToMainQuests();
	}
	
	public void CloseWindow() {
		uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
	}
	
	public void GoToDailyQuests() {
		dailyQuestTab.gameObject.SetActive(true);
		mainQuestTab.gameObject.SetActive(false);
		dailyQuestTab.SetUpDisplay();
	}
	
	public void GoToMainQuests() {
		dailyQuestTab.gameObject.SetActive(false);
		mainQuestTab.gameObject.SetActive(true);
		mainQuestTab.SetUpDisplay();
	}
}
