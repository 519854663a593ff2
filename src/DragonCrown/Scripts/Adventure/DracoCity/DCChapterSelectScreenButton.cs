/*
 * Shows one chapter entry on the chapter select screen. The entry looks up its ChapterNumber in
 * LevelDataManager.adventureData and shows "coming soon" when no entry matches. It shows locked
 * when the previous entry's gate lacks map pieces, and otherwise shows the normal view with the
 * star total. Tapping it sets the selection on the owning screen.
 */
using UnityEngine;
using DracoCity;
using UnityEngine.UI;
public class DCChapterSelectScreenButton : MonoBehaviour
{
	[SerializeField]
	private DCChapterSelectScreen chapSelectScreen;

	[SerializeField]
	private Image chapterImage;

	[SerializeField]
	private GameObject selectionHighlight;

	[SerializeField]
	private GameObject comingSoonView;

	[SerializeField]
	private GameObject normalView;

	[SerializeField]
	private GameObject lockedView;

	[SerializeField]
	private Text starsLabel;

	[SerializeField]
	private Text chapterLabel;

	[SerializeField]
	private int chapterNumber;

	[SerializeField]
	public int ChapterNumber
	{
		get
		{
			return chapterNumber;
		}
		set
		{
			chapterNumber = value;
			UpdateDisplay();
		}
	}

	public void UpdateDisplay()
	{
		bool artworkFoundInPlist = false;
		for(int i = 0; i < LevelDataManager.adventureData.Count; i++)
		{
			if(LevelDataManager.adventureData[i].ChapterId == chapterNumber)
			{
				artworkFoundInPlist = true;
				// found chapter number
				if(i == 0 || (i >= 1 && PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(
					LevelDataManager.adventureData[i-1].GateId)))
				{
					lockedView.SetActive(false);
					comingSoonView.SetActive(false);
					normalView.SetActive(true);

					Debug.LogError("TODO: Set chapter icon");

					// set stars...
					int totalMaxStars = (LevelDataManager.adventureData[i].LastLevelId - LevelDataManager.adventureData[i].FirstLevelId + 1) * 3;
					int chapterStarCount = 0;
					// count chapter stars here...
					for(int l = LevelDataManager.adventureData[i].FirstLevelId; l <= LevelDataManager.adventureData[i].LastLevelId; l++)
					{
						chapterStarCount += PlayerProfile.GetInstance().GetStarsForLevel(l);
					}

					starsLabel.text = chapterStarCount + "/" + totalMaxStars;
					
					chapterLabel.text = chapterNumber.ToString();
				}
				else
				{
					lockedView.SetActive(true);
					comingSoonView.SetActive(false);
					normalView.SetActive(false);
				}
				break;
			}
		}
		if(!artworkFoundInPlist)
		{
			SetAsComingSoon();
		}
	}

	public void Select()
	{
		chapSelectScreen.SelectedChapter = chapterNumber;
	}

	public void SetAsComingSoon()
	{
		comingSoonView.SetActive(true);
		normalView.SetActive(false);
		lockedView.SetActive(false);
	}

	public void SetSelected(bool isSelected)
	{
		selectionHighlight.SetActive(isSelected);
	}
}
