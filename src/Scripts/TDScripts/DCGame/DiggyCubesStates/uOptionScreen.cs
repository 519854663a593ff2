using UnityEngine;

public class uOptionScreen : uGUIScreen
{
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
