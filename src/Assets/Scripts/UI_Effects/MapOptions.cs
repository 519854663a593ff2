using UnityEngine;

public class MapOptions : DCUIComponent
{
	[SerializeField]
	private GameObject bgmOn;
	[SerializeField]
	private GameObject bgmOff;
	[SerializeField]
	private GameObject sfxOn;
	[SerializeField]
	private GameObject sfxOff;

	public override void Show()
	{
		base.Show();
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
			DCSoundManager.GetInstance().PlayAdventureMapBgm();
		else
			DCSoundManager.GetInstance().StopOceanCubesBGM();

		UpdateSoundButtons();
	}

	public void ToggleSFX()
	{
		PlayerProfile.GetInstance().SFXEnabled = !PlayerProfile.GetInstance().SFXEnabled;
		PlayerProfile.GetInstance().Save();

		UpdateSoundButtons();
	}

	public void OnHowToPlayClicked()
	{
		DCUIManager.Instance.Show("HowToPlayScreen");
	}

	public void OnCloseClicked()
	{
		DCUIManager.Instance.Show("MapHUD");
	}
}
