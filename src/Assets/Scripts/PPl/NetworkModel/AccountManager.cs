using System;
using System.Collections;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;
using NorneRel.Account.Module;
using NorneRel.Account.UI;

namespace NorneRel.Account
{
	// Keeps who plays on this device: the device account until the player signs in with the social
	// network and the server accepts the session; the last account is restored on the next run
	// while the social session is still valid
	public class AccountManager : IAccountManager
	{
		private const string AccountDataKey = "AccountData";

		public event Action InitComplete;
		public event Action LoginComplete;
		public event Action LoginFailed;
		public event Action LogoutComplete;

		private readonly MonoBehaviour engine;
		private readonly ISocialHelper socialHelper;
		private readonly ILocalStorage sharedStorage;
		private readonly IBackendHandler backendHandler;
		private readonly string[] extraPermission;
		private readonly AccountData accountData;

		public AccountManager(MonoBehaviour engine, ISocialHelper socialHelper, ILocalStorage sharedStorage, IBackendHandler backendHandler, string[] extraPermission)
		{
			this.engine = engine;
			this.socialHelper = socialHelper;
			this.sharedStorage = sharedStorage;
			this.backendHandler = backendHandler;
			this.extraPermission = extraPermission;

			accountData = sharedStorage.LoadUserData<AccountData>(AccountDataKey, true);
			if (string.IsNullOrEmpty(accountData.DeviceAccountId))
			{
				accountData.GenerateDefaultData();
			}
		}

		public LoginType LogStatus
		{
			get { return accountData.LogStatus; }
		}

		public string AccountId
		{
			get { return accountData.AccountId; }
		}

		public string UserItemId
		{
			get { return accountData.UserItemId; }
		}

		public string SocialId
		{
			get { return accountData.SocialId; }
		}

		public string SocialUserName
		{
			get { return accountData.SocialUserName; }
		}

		public string AccessToken
		{
			get { return accountData.AccessToken; }
		}

		public void Init(string gameId, string gameToken, string gameVersion, bool isWebPlayer)
		{
			backendHandler.Init(engine, gameId, gameToken, gameVersion);

			if (socialHelper == null)
			{
				onSocialInit();
				return;
			}
			socialHelper.Init(onSocialInit);
		}

		public void Login()
		{
			socialHelper.Login((success, message) => {
				if (!success)
				{
					Debug.Log("AccountManager | " + LoginMessages.Cancelled + ": " + message);
					raise(LoginFailed);
					return;
				}
				loginToServer();
			}, extraPermission);
		}

		public void Relogin()
		{
			if (accountData.LogStatus == LoginType.NotLoggedIn)
			{
				Debug.Log("AccountManager | " + LoginMessages.NoSession);
				return;
			}

			if (socialHelper.IsSessionValid)
			{
				loginToServer();
			}
			else
			{
				Login();
			}
		}

		public void Logout()
		{
			socialHelper.Logout();
			useDeviceAccount();
			save();
			Debug.Log("AccountManager | " + LoginMessages.LoggedOut);
			engine.StartCoroutine(raiseNextFrame(LogoutComplete));
		}

		private void onSocialInit()
		{
			bool isSameSocialSession = socialHelper != null && socialHelper.IsSessionValid
				&& !string.IsNullOrEmpty(accountData.SocialId) && accountData.SocialId == socialHelper.SocialUserId;
			if (accountData.LogStatus != LoginType.NotLoggedIn && !isSameSocialSession)
			{
				useDeviceAccount();
			}
			save();
			raise(InitComplete);
		}

		private void loginToServer()
		{
			string socialId = socialHelper.SocialUserId;
			new ServerLogin(backendHandler).Login(socialId, socialHelper.AccessToken, response => {
				if (response == null)
				{
					Debug.LogWarning("AccountManager | " + LoginMessages.Offline);
					raise(LoginFailed);
					return;
				}

				accountData.LogStatus = LoginType.OnlineSocial;
				accountData.AccountId = response.userId;
				accountData.UserItemId = response.userItemId;
				accountData.AccessToken = response.accessToken;
				accountData.SocialId = socialId;
				FB.API("v2.0/me", HttpMethod.GET, profile => {
					IDictionary me = string.IsNullOrEmpty(profile.Error) ? Json.Deserialize(profile.Text) as IDictionary : null;
					accountData.SocialUserName = me != null && me.Contains("name") ? me["name"].ToString() : null;
					save();
					Debug.Log("AccountManager | " + LoginMessages.Online + " as " + response.userId);
					raise(LoginComplete);
				});
			});
		}

		private void useDeviceAccount()
		{
			accountData.LogStatus = LoginType.NotLoggedIn;
			accountData.AccountId = accountData.DeviceAccountId;
			accountData.UserItemId = null;
			accountData.SocialId = null;
			accountData.SocialUserName = null;
			accountData.AccessToken = null;
		}

		private void save()
		{
			sharedStorage.SaveUserData(accountData, AccountDataKey);
		}

		private System.Collections.IEnumerator raiseNextFrame(Action accountEvent)
		{
			yield return null;
			raise(accountEvent);
		}

		private void raise(Action accountEvent)
		{
			if (accountEvent != null)
			{
				accountEvent();
			}
		}
	}
}
