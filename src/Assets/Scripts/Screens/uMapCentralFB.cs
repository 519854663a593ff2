using UnityEngine;
using UnityEngine.UI;

public class uMapCentralFB : uGUIScreen
{
	[SerializeField]
	private GameObject loginButton;
	[SerializeField]
	private GameObject logoutButton;
	[SerializeField]
	private Text statusText;

	private bool isWaitingForLogin;

	public override void Show()
	{
		base.Show();
		UpdateView();
	}

	private void UpdateView()
	{
		bool isLoggedIn = PPLSDK.IsLoggedIn;
		loginButton.SetActive(!isLoggedIn && !isWaitingForLogin);
		logoutButton.SetActive(isLoggedIn);
		statusText.text = isLoggedIn ? "Connected as " + PPLSDK.SocialName : "Connect to Facebook to play with your friends!";
	}

	public void OnLoginClicked()
	{
		if (PPLSDK.IsLoggedIn || isWaitingForLogin)
		{
			return;
		}

		isWaitingForLogin = true;
		statusText.text = "Connecting...";
		PPLSDK.Login(delegate(bool success)
		{
			isWaitingForLogin = false;
			UpdateView();

			if (success)
			{
				AnalyticsManager.GetInstance().GetAnalytics().DCFBLogin();
				if (AdventureMapController.GetInstance() != null)
				{
					AdventureMapController.GetInstance().RefreshOnAccountChange();
				}
				OnCloseClicked();
			}
		});
	}

	public void OnLogoutClicked()
	{
		if (!PPLSDK.IsLoggedIn)
		{
			return;
		}

		PPLSDK.Logout();
		AnalyticsManager.GetInstance().GetAnalytics().DCFBLogout();
		UpdateView();

		if (AdventureMapController.GetInstance() != null)
		{
			AdventureMapController.GetInstance().RefreshOnAccountChange();
		}
	}

	public void OnCloseClicked()
	{
		uGUIScreenManager.GetInstance().AnimationSafeShow(string.IsNullOrEmpty(screenToOpen) ? "MapHUD" : screenToOpen);
	}

	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}
}
