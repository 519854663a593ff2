using UnityEngine;

public class uOptionScreen : uGUIScreen
{
	[SerializeField]
	private GameObject bgmOn;
	[SerializeField]
	private GameObject bgmOff;
	[SerializeField]
	private GameObject sfxOn;
	[SerializeField]
	private GameObject sfxOff;
	[SerializeField]
	private GameObject inGameButtons;

	private bool isInGame;
	private bool isRetryingLevel;

	public bool IsRetryingLevel
	{
		get { return isRetryingLevel; }
	}

	public void FlagInGame()
	{
		isInGame = true;
	}

	public override void Show()
	{
		base.Show();

		isRetryingLevel = false;
		inGameButtons.SetActive(isInGame);
		UpdateSoundButtons();
	}

	private void UpdateSoundButtons()
	{
		bool music = PlayerProfile.GetInstance().MusicEnabled;
		bgmOn.SetActive(music);
		bgmOff.SetActive(!music);

		bool sfx = PlayerProfile.GetInstance().SFXEnabled;
		sfxOn.SetActive(sfx);
		sfxOff.SetActive(!sfx);
	}

	public void ToggleBGM()
	{
		bool flag = !PlayerProfile.GetInstance().MusicEnabled;
		PlayerProfile.GetInstance().MusicEnabled = flag;
		PlayerProfile.GetInstance().Save();

		if (flag)
		{
			if (isInGame)
				DCSoundManager.GetInstance().PlayInGameBGM();
			else
				DCSoundManager.GetInstance().PlayAdventureMapBgm();
		}
		else
		{
			DCSoundManager.GetInstance().StopOceanCubesBGM();
		}

		UpdateSoundButtons();
	}

	public void ToggleSFX()
	{
		PlayerProfile.GetInstance().SFXEnabled = !PlayerProfile.GetInstance().SFXEnabled;
		PlayerProfile.GetInstance().Save();

		UpdateSoundButtons();
	}

	public void OnRateUsClicked()
	{
		uGUIScreenManager.GetInstance().AnimationSafeShow("RateGameScreen");
	}

	public void OnRetryClicked()
	{
		isRetryingLevel = true;
		DCPauseState.IS_DISPLAYED = false;
		DiggyCubesGameScene.Instance.RetryLevel();
	}

	public void OnQuitClicked()
	{
		isRetryingLevel = true;
		DCPauseState.IS_DISPLAYED = false;
		DiggyCubesGameScene.Instance.GoToMap();
	}

	public void OnCloseClicked()
	{
		if (isInGame)
		{
			DCPauseState.IS_DISPLAYED = false;
			return;
		}

		uGUIScreenManager.GetInstance().AnimationSafeShow(string.IsNullOrEmpty(screenToOpen) ? "MapHUD" : screenToOpen);
	}

	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}
}
