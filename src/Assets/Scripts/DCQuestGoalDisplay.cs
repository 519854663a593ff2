/*
 * Shows one quest goal row. Awake hides all five goal views, and each SetDisplay method turns on
 * one view and writes its uppercase goal text. No setter hides another view, so calling more than
 * one leaves several views active. SetEven and SetOdd keep exactly one of the two backgrounds
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCQuestGoalDisplay: MonoBehaviour {
	[SerializeField]
	private GameObject beatLevelView;
	[SerializeField]
	private GameObject buildStructureView;
	[SerializeField]
	private GameObject collectCoralReefResourceView;
	[SerializeField]
	private GameObject collectPearlResourceView;
	[SerializeField]
	private GameObject collectShellResourceView;

	[SerializeField]
	private Text beatLevelLabel;
	[SerializeField]
	private Text buildStructureLabel;
	[SerializeField]
	private Text coralReefGoalLabel;
	[SerializeField]
	private Text pearlGoalLabel;
	[SerializeField]
	private Text shellGoalLabel;

	[SerializeField]
	private GameObject oddBackground;
	[SerializeField]
	private GameObject evenBackground;

	public void SetEven() {
		oddBackground.SetActive(false);
		evenBackground.SetActive(true);
	}

	public void SetOdd() {
		oddBackground.SetActive(true);
		evenBackground.SetActive(false);
	}

	/// <summary>
	/// Starting with every view hidden means only views switched on by a later setter appear.
	/// </summary>
	void Awake() {
		beatLevelView.gameObject.SetActive(false);
		buildStructureView.gameObject.SetActive(false);
		collectCoralReefResourceView.gameObject.SetActive(false);
		collectPearlResourceView.gameObject.SetActive(false);
		collectShellResourceView.gameObject.SetActive(false);
	}

	public void SetDisplayToLevelGoal(int pLevelGoal) {
		beatLevelView.gameObject.SetActive(true);
		// For example, goal 12 gives "BEAT LEVEL 12!".
		beatLevelLabel.text = "BEAT LEVEL " + pLevelGoal + "!";
	}

	/// <summary>
	/// Reuses the beat-level view and label for the completion message.
	/// </summary>
	public void SetDisplayToComplete() {
		beatLevelView.gameObject.SetActive(true);
		beatLevelLabel.text = "CHALLENGE COMPLETE! CLAIM REWARD!";
	}

	public void SetDisplayToStructureGoal(string pStructureGoal) {
		buildStructureView.gameObject.SetActive(true);
		buildStructureLabel.text = "BUILD THE " + pStructureGoal + "!";
	}

	public void SetDisplayCoral(int goal) {
		collectCoralReefResourceView.gameObject.SetActive(true);
		coralReefGoalLabel.text = "COLLECT " + goal.ToString() + 
			" CORAL REEFS!";
	}

	public void SetDisplayPearls(int goal) {
		collectPearlResourceView.gameObject.SetActive(true);
		pearlGoalLabel.text = "COLLECT " + goal.ToString() +
			" PEARLS!";
	}

	public void SetDisplayShells(int goal) {
		collectShellResourceView.gameObject.SetActive(true);
		shellGoalLabel.text = "COLLECT " + goal.ToString() +
			" SHELLS!";
	}
}
