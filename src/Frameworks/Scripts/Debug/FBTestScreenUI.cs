/*
 * Debug screen whose button handlers exercise the social SDK (login, logout, friend list, heart
 * and map piece requests, feed posts, invites) and open several game screens for visual checks.
 * Most SDK handlers first check PPLSDK.IsLoggedIn and return early with a message. Results arrive
 * in asynchronous callbacks and are written through Log, which overwrites one label, so only the
 * latest message is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using CYROTOEntities;

public class FBTestScreenUI : DCUIComponent {

	[SerializeField]
	private UILabel logConsoleLabel;

	[SerializeField]
	private uMapMessages mapMessages;

	[SerializeField]
	private uMapBriefing levelScreen;

	[SerializeField]
	private WinResultUI winResult;

	[SerializeField]
	private LoseResultUI loseResult;

	[SerializeField]
	private MapHud hud;

	[SerializeField]
	private MapOptions options;

	public void OnLoginClick ()
	{
		if (PPLSDK.IsLoggedIn) {
			Log ("You are already logged in!");
			return;
		}

		PPLSDK.Login (success => {
			if (success) {
				Log ("FB Login Success!");
				// Friend progress setup runs only on the success path of the login callback.
				FriendProgressHandler.GetInstance().Initialize();
			} else {
				Log ("FB Login Failed!");
			}
		});
	}

	public void OnLogoutClick ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are already logged out!");
			return;
		}

		PPLSDK.Logout ();
	}

	public void OnGetFriendsClick ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are not logged in!");
			return;
		}

		// The callback builds one string: a count line, then one friend name per line. For
		// example, two friends give "Friend Count: 2" followed by two name lines.
		PPLSDK.SocialHelper.GetFriends ((success, friendsList) => {
			if (success) {
				int listCount = friendsList.Count;
				string friendsLog = string.Empty;
				friendsLog = "Friend Count: " + listCount;
				for (int i = 0; i < listCount; i++) {
					FriendData friendData = friendsList[i];
					friendsLog = friendsLog + "\n" + friendData.Name;
				}

				Log (friendsLog);
			} else {
				Log ("Get Invitable Friends failed.");
			}
		});
	}

	public void OnAskHeartsClick ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are not logged in!");
			return;
		}
				
		PPLSDK.RequestCenter.AskFromFriend (Request.ItemType.Heart, success => {
			if (success) {
				Log ("Ask Heart Success!");
			} else {
				Log ("Ask Heart Failed!");
			}
		});
	}

	public void OnSendHeartsClick ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are not logged in!");
			return;
		}
				
		PPLSDK.RequestCenter.SendToFriend (Request.ItemType.Heart, success => {
			if (success) {
				Log ("Send Heart Success!");
			} else {
				Log ("Send Heart Failed!");
			}
		});
	}

	public void OnGetMessagesClick ()
	{
		mapMessages.Show ();
	}

	/// <summary>
	/// Rebuilt on each read from the SDK host name plus a fixed story path.
	/// </summary>
	private static string baseUrl {
		get {	return PPLSDK.HostName + "/open_graph/stories/bubblecubes/"; }
	}

	public void OnPostFeedClick ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are not logged in!");
			return;
		}

		Log ("Started posting feed!");

		var eventType = "bubblecubes:share";
		var optionalProperties = new Dictionary<string,string> ();
		// The heart property is a URL made from baseUrl with a fixed PlayerName query value.
		optionalProperties.Add ("heart", baseUrl + "share_a_heart?PlayerName=XXXXXXXX");
		PPLSDK.SocialHelper.PostActivityFeed (eventType, optionalProperties);
	}

	public void OnInviteFriendsClick ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are not logged in!");
			return;
		}

		string requestMessage = "Sample invite message!";
		string title = "Invite title.";

		Debug.Log ("Initiating Invite request to all!");
		// Outcomes go to the Unity console, not the on-screen label. The request id and friend id
		// list passed to the callback are ignored.
		PPLSDK.SocialHelper.Invite (requestMessage, null, (success, requestID, friendIDs) => {
			if (success) {
				Debug.Log ("INVITE SENT!");
			} else {
				Debug.Log ("INVITE CANCELLED!");
			}
		}, title);
	}

	/// <summary>
	/// Replaces the label text on each call, so messages do not accumulate.
	/// </summary>
	private void Log (string content)
	{
		logConsoleLabel.text = content;
	}

	/// <summary>
	/// Same flow as OnAskHeartsClick, but asks friends for a map piece instead of a heart.
	/// </summary>
	public void AskFromFriends ()
	{
		if (!PPLSDK.IsLoggedIn) {
			Log ("You are not logged in!");
			return;
		}
				
		PPLSDK.RequestCenter.AskFromFriend (Request.ItemType.MapPiece, success => {
			if (success) {
				Log ("Map Piece Success!");
			} else {
				Log ("Map Piece Failed!");
			}
		});
	}

	private void AskFromFriendCallBack (bool successful)
	{
		if (successful)
			Log ("Map piece request sent successfully, dre!");
		else
			Log ("Map piece request failed, dre!");
	}

	public void OnShowLevelScreenClick ()
	{
		levelScreen.Show();
	}

	public void OnShowWinScreenClick ()
	{
		// SelectedLevel is forced to 1 before each result screen is activated and shown.
		PlayerProfile.GetInstance().SelectedLevel = 1;
		// The object is activated before Show is called on it.
		winResult.gameObject.SetActive(true);
		winResult.Show();
	}

	public void OnShowLoseScreenClick ()
	{
		PlayerProfile.GetInstance().SelectedLevel = 1;
		loseResult.gameObject.SetActive(true);
		loseResult.Show();
	}

	public void OnShowOptionsScreenClick ()
	{
		options.Show();
	}

	public void OnShowHUDClick ()
	{
		hud.Show();
	}

	public void OnTestCodeClick() {
		string dateString = DateTime.Today.ToString();
		DateTime oldDate = DateTime.Parse(dateString);
	}

}
