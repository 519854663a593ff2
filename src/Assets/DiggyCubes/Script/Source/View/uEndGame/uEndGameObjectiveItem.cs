/*
 * Displays one objective's icon, an "achieved/target" count and either a check or a fail mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class uEndGameObjectiveItem : MonoBehaviour 
{
	[SerializeField]
	Image spriteIcon;

	[SerializeField]
	Text objectiveCount;

	[SerializeField]
	Image checkMark;

	[SerializeField]
	Image failMark;

	int achievedCount;
	int targetCount;

	void Start()
	{
	}

	public void ChangeSpriteIcon2D(Sprite newSprite)
	{
		spriteIcon.sprite = newSprite;
	}

	public void UpdateCount(int achievedCount, int targetCount)
	{
		// Clamping keeps the text within range. For example, 7 of 5 shows "5/5", and -2 of 5 shows
		// "0/5".
		this.achievedCount = Mathf.Clamp(achievedCount, 0, targetCount);
		this.targetCount = targetCount;

		objectiveCount.text = this.achievedCount + "/" + this.targetCount;

		UpdateMarkIcon();
	}

	void UpdateMarkIcon()
	{
		// Items without both marks show only the count.
		if (checkMark == null || failMark == null) return;

		checkMark.gameObject.SetActive(false);
		failMark.gameObject.SetActive(false);

		// A target of 0 always shows the check mark.
		if (achievedCount >= targetCount)
		{
			checkMark.gameObject.SetActive(true);
		}
		else
		{
			failMark.gameObject.SetActive(true);
		}
	}

	void OnDestroy()
	{
		spriteIcon = null;
		objectiveCount = null;

		checkMark = failMark = null;
	}
}
