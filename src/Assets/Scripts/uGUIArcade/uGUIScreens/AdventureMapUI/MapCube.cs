using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class MapCube : MonoBehaviour
{
	private const float STAR_ANIMATION_DURATION = 0.3f;

	[SerializeField]
	private int levelNumber;

	[SerializeField]
	private GameObject lockedView;
	[SerializeField]
	private GameObject unlockedView;
	[SerializeField]
	private Text levelLabel;
	[SerializeField]
	private List<GameObject> stars;

	[SerializeField]
	private List<GameObject> mapPiecesOn;
	[SerializeField]
	private List<GameObject> mapPiecesOff;

	[SerializeField]
	private RawImage friendPic;

	public int LevelNumber
	{
		get { return levelNumber; }
	}

	public bool IsGate
	{
		get { return PlayerProfile.IsNodeAGate(levelNumber); }
	}

	public bool IsUnlocked
	{
		get { return PlayerProfile.GetInstance().IsNodeUnlocked(levelNumber); }
	}

	public void UpdateView()
	{
		bool isUnlocked = IsUnlocked;

		lockedView.SetActive(!isUnlocked);
		unlockedView.SetActive(isUnlocked);

		if (!IsGate)
		{
			levelLabel.text = levelNumber.ToString();
		}

		int starCount = isUnlocked && !IsGate ? PlayerProfile.GetInstance().GetStarsForLevel(levelNumber) : 0;
		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].SetActive(i < starCount);
			stars[i].transform.localScale = Vector3.one;
		}

		if (IsGate)
		{
			UpdateGateView();
		}
	}

	public void UpdateGateView()
	{
		int mapPieces = PlayerProfile.GetInstance().GetNumberOfMapPiecesAcquiredForGate(levelNumber);
		for (int i = 0; i < mapPiecesOn.Count; i++)
		{
			mapPiecesOn[i].SetActive(i < mapPieces);
			mapPiecesOff[i].SetActive(i >= mapPieces);
		}
	}

	public void ShowFriend(string socialId)
	{
		bool hasFriend = !string.IsNullOrEmpty(socialId);
		friendPic.gameObject.SetActive(hasFriend);
		if (hasFriend)
		{
			DCProfilePicManager.GetInstance().LoadProfilePicture(socialId, friendPic);
		}
	}

	public void HideAllStars()
	{
		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].SetActive(false);
		}
	}

	public void AnimateStars()
	{
		UpdateView();

		int starCount = IsGate ? 0 : PlayerProfile.GetInstance().GetStarsForLevel(levelNumber);
		for (int i = 0; i < stars.Count && i < starCount; i++)
		{
			stars[i].transform.localScale = Vector3.zero;

			TweenParms parms = new TweenParms();
			parms.Prop("localScale", Vector3.one);
			parms.Ease(EaseType.EaseOutBack);
			parms.Delay(i * STAR_ANIMATION_DURATION);
			HOTween.To(stars[i].transform, STAR_ANIMATION_DURATION, parms);
		}
	}

	public void OpenBuildGateScreen()
	{
		PlayerProfile.GetInstance().SelectedLevel = levelNumber;

		DCChapterGateScreen gateScreen = DCUIManager.Instance.GetUIComponent("ChapterGateScreen") as DCChapterGateScreen;
		if (gateScreen != null)
		{
			gateScreen.SelectedMapCube = this;
		}
		DCUIManager.Instance.Show("ChapterGateScreen");
	}

	public void OnCubeClicked()
	{
		if (!AdventureMapController.GetInstance().IsInputAllowed || !IsUnlocked)
		{
			return;
		}

		if (IsGate)
		{
			OpenBuildGateScreen();
			return;
		}

		PlayerProfile.GetInstance().SelectedLevel = levelNumber;

		uMapHUDView hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
		if (hud != null)
		{
			hud.OnCubeClicked();
		}
	}
}
