using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook;
using System.Text;
using System.Text.RegularExpressions;
using NorneRel;
using NorneRel.Account;
using NorneRel.Account.UI;
using NorneRel.Account.Module;

/// <summary>
/// Static entry point. Init must run before Login, and all state is static, so there is one session
/// per process.
/// </summary>
public class PPLSDK
{
	public static event RequestNotification ServerCallStarted;
	public static event RequestNotification ServerCallEnded;
	public static event Action PlayerProgressStoreChangedEvent;
	public static event Action<bool> OnServerLoginEvent;

	/// <summary>
	/// Matches x.yy.zz, e.g. "1.03.00". AssetFilesVersion uses it.
	/// </summary>
	private const string VersionRegex = "[0-9]\\.[0-9]{2}\\.[0-9]{2}";

	private static IPlayerProgressStore playerProgressStore;
	private static IFriendStore friendScoreAndProgressStore;

	private static IAccountManager accountManager;
	private static RequestCenter requestCenter;

	private static PushNotificationManager pushNotificationManager;
	private static MonoBehaviour engine;
	
	private static Action<bool> initCallback;
	private static Action<bool> loginCallback;

	private static ISocialHelper socialHelper;
	private static IFriendStore friendStore;

	private static bool isUserDataInit;
	private static bool isFriendDataInit;
	private static bool isLoggingIn;

	private static bool isGoldStoreInit;
	private static GoldStore goldStore;
	private static GiftManager giftManager;

	private static HolidayEventRewardManager holidayRewardManager;

	// These variables are saved here to recreate usercontroller and player progress store if anyother plugin
	// like facebook changed the local storage when it logged in
	private static string hostName;
	private static string gameId;
	private static string gameToken;
	private static string gameVersion;

	private static ILocalStorage previousPPLLocalStroage;
	private static ILocalStorage localStorage;
	private static string prevAccountId;
	private static IBackendHandler backendHandler;

	private static IAdvertisingHandler advertisingHandler;
	
	private static GachaponManager gachaponManager;

	/// <summary>
	/// Modules get the new local storage, the backend handler and the previous local storage, which
	/// is null when no merge takes place.
	/// </summary>
	private static event Action<ILocalStorage, IBackendHandler, ILocalStorage> initModuleEvent;

	private class EngineBehaviour : MonoBehaviour
	{
	}
	
	// <summary>
	// Initializes the sdk
	// </summary>
	// <param name="gameId">The game id for the game project in the core server platform site</param>
	// <param name="gameToken">The secret token for the game project in the core server platform site </param>
	// <param name="gameVersion">The current version of the game build that will be sent to the callback requests</param>
	// <param name="initCallback">The event which will be called after sdk core initializes, you will always get true here if any internet problem or 
	// connection problem occured</param>
	// <param name="extraPermission">Extra facebook permissions that core will be asking when logging in with facebook</param>
	// <returns>It returns when the function successfully starts, player wont be logged in automatically, you must call PPLSDK.Login() to login</returns>
	public static void Init(string gameId, string gameToken, string gameVersion, Action<bool> initCallback, string[] extraPermission = null)
	{
		// This local shadows the static field. The overload below stores the chosen host.
		string hostName;
		if (PPLSDKConfig.inst.TargertServer == PPLSDKConfig.Servers.Staging) 
		{
			hostName = PPLSDKConfig.inst.StagingServer;
		} 
		else 
		{
			hostName = PPLSDKConfig.inst.ProductionServer;
		}
		Init (gameId, gameToken, gameVersion, hostName, initCallback, extraPermission);
	}

	[Obsolete]
	public static void Init(string gameId, string gameToken, string gameVersion, string hostName, Action<bool> initCallback, string[] extraPermission = null) 
	{
		// Save all the game info so PPLSDK can recreate the class related to them if required
		PPLSDK.hostName = hostName;
		PPLSDK.gameId = gameId;
		PPLSDK.gameToken = gameToken;
		PPLSDK.gameVersion = gameVersion;

		// PPLSDK saves user data on local storage, and also uses the key for social account for local storage key
		// We need to send SocialUserId once it is obtained from accountmanager
		FileManager.SetSaveGameFolderName(gameId);
		FileManager.SetCallbacks(GetSocialUserIdCallback);

		FileManager.SetDebugMode(PPLSDKConfig.inst.DebugAssetServer);

		// The engine object is created only once and survives scene loads. Coroutines and
		// PushNotificationManager are attached to it.
		if (engine == null) 
		{
			GameObject gameObject = new GameObject("PPLSDK");
			engine = gameObject.AddComponent<EngineBehaviour>();
			UnityEngine.Object.DontDestroyOnLoad(engine);
		}

		PPLSDK.initCallback = initCallback;

		BackendURL.SetHostName(hostName);

		socialHelper = new FacebookHelper();

		advertisingHandler = new AdvertisingHandler();
		advertisingHandler.Initialize();

		// This handler belongs to AccountManager only. The backendHandler field is created
		// separately in initUserData, and both forward their events to the Server call events.
		NorneRel.BackendHandler tempBackendHandler = new NorneRel.BackendHandler();
		tempBackendHandler.RequestStarted += BackendCallStarted;
		tempBackendHandler.RequestStopped += BackendCallEnded;
		accountManager = new AccountManager(engine, socialHelper, new LocalStorage("Shared"), tempBackendHandler, extraPermission);
		
		accountManager.InitComplete += () => 
		{
			onAccountInit(true);
		};
		
		accountManager.LoginComplete += () => 
		{
			onAccountLogin(true, accountManager.LogStatus.ToString());
		};
		
		accountManager.LoginFailed += () => 
		{
			onAccountLogin(false, accountManager.LogStatus.ToString());
		};
		
		// Logout is treated as a successful login, so initUserData rebuilds the stores on local
		// data.
		accountManager.LogoutComplete += () => 
		{
			onAccountLogin(true, accountManager.LogStatus.ToString());
		};
		
		accountManager.Init(gameId, gameToken, gameVersion, Application.isWebPlayer);
	}

	// <summary>
	// Attempts to log in to the SDK with the specified login and password
	// This function initializes the PlayerProgressStore with data from the server if
	// login is successful, else it uses data in device
	// </summary>
	// <param name="callback">Calls the callback with true are false reponses, you should take action
	// if login uses local data</param>
	public static void Login(Action<bool> callback)
	{
		// A Login made while another is running is ignored, and its callback is never stored or
		// called.
		if (isLoggingIn)
		{
			return;
		}

		isLoggingIn = true;

		// These flags are cleared so that the login callback reports success only after user data,
		// gold store and friends have all finished again.
		isUserDataInit = false;
		isFriendDataInit = false;
		isGoldStoreInit = false;

		PPLSDK.loginCallback = callback;

		// Save the temp localstorage into a variable for future use
		if (!IsLoggedIn && playerProgressStore != null) 
		{
			previousPPLLocalStroage = playerProgressStore.GetLocalStorage();
			prevAccountId = accountManager.AccountId;
		}

		// Else use data from server
		accountManager.Login();
	}

	public static void Relogin() {
		if (accountManager.LogStatus == LoginType.NotLoggedIn) {
			Debug.LogError("You cannot relogin if you have not logged in before");
			return;
		}

		accountManager.Relogin();
	}

	public static void Logout() 
	{
		// Cleared so that the next initUserData builds fresh stores instead of merging.
		previousPPLLocalStroage = null;
		accountManager.Logout();
	}

	public static void Reset()
	{
		PlayerProgressStore.Reset();
		
		UserProgress tempUserController = new UserProgress();
		tempUserController.GenerateFromPlayerProgress(PlayerProgressStore.GetPlayerProgress());
		UserProgressHandler.GetInstance().Controller.SetUserDataModel(tempUserController);
	}

	public static void SendFeedbackViaEmail(string email, string subject)
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.AppendLine("User Info");
		strBuilder.AppendLine("Social Network Id: " + SocialUserId);
		strBuilder.AppendLine("Device: " + SystemInfo.deviceModel + " " + SystemInfo.deviceUniqueIdentifier);
		strBuilder.AppendLine("OS: " + SystemInfo.operatingSystem);
		strBuilder.AppendLine("Game: " + gameId + " Version: " + gameVersion);
		strBuilder.AppendLine();
		strBuilder.AppendLine();
		strBuilder.AppendLine("Message:");

		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + strBuilder);
	}

	// <summary>
	// Returns assets file server url based on version depending on gameconfig you have set
	// </summary>
	public static string AssetServerURL
	{
		get 
		{
			return string.Format("{0}/StreamingAssets{1}/", PPLSDKConfig.inst.AssetServer, AssetFilesVersion);
		}
	}

	// <summary>
	// Returns assets version number depending on web player version, so assets wont get old assets version in server
	// </summary>
	public static string AssetFilesVersion
	{
		get 
		{
			// Example: "1.03.00" becomes "10300", then "103". If nothing matches, Value is empty
			// and Substring throws ArgumentOutOfRangeException.
			Match match = Regex.Match(PPLSDKConfig.inst.WebplayerVersion, VersionRegex);
			string versionMatch = match.Value;
			return versionMatch.Replace(".", String.Empty).Substring(0, 3);
		}
	}

	// <summary>
	// Returns game version that was sent with sdk init call, this version is also appended to outgoing http requests
	// </summary>
	public static string GameVersion
	{
		get 
		{
			return gameVersion;
		}
	}

	// <summary>
	// Returns BackendHandler that is used in sdk core
	// </summary>
	public static IBackendHandler BackendHandler
	{
		get 
		{
			return backendHandler;
		}
	}

	// <summary>
	// If true, it means player is currently logged in, if false, it means player is currently using local data
	// 
	// </summary>
	public static bool IsLoggedIn
	{
		get 
		{
			// False before Init. Only OnlineSocial counts as logged in.
			return accountManager == null ? false : accountManager.LogStatus == LoginType.OnlineSocial;
		}
	}

	// <summary>
	// If true, it means player is logged in and our sdk core has a valid access token for server
	// </summary>
	public static bool IsLoggedInWithValidSession
	{
		get 
		{
			return IsLoggedIn && socialHelper.IsSessionValid;
		}
	}

	// <summary>
	// playerid on the server or facebook login if used
	// </summary>
	public static string AccountId
	{
		get 
		{
			return accountManager.AccountId;
		}
	}
	
	public static string UserItemId
	{
		get
		{
			return accountManager.UserItemId;
		}
	}

	// <summary>
	// Returns social name of user, if user is a facebook user
	// </summary>
	public static string SocialName
	{
		get 
		{
			return accountManager.SocialUserName;
		}
	}

	// <summary>
	// If player is a facebook user, it returns the facebook user id
	// </summary>
	public static string SocialUserId
	{
		get 
		{
			return accountManager.SocialId;
		}
	}

	// <summary>
	// Returns socialhelper for the user, you can use this variable to check login status or
	// get friends' information from the social network 
	// </summary>
	public static ISocialHelper SocialHelper
	{
		get
		{
			return socialHelper;
		}
	}

	// <summary>
	// Returns playerprogressstore for user, you can query current level information
	// and all kinds of data you can use with playerprogressstore
	// </summary>
	public static IPlayerProgressStore PlayerProgressStore 
	{
		get 
		{
			return playerProgressStore;
		}
	}

	// <summary>
	// Returns friendstore for the user, you can use this variable to store related friend information w/o dealing with dictionaries
	// </summary>
	public static IFriendStore FriendStore
	{
		get 
		{
			return friendStore;
		}
	}

	public static RequestCenter RequestCenter
	{
		get 
		{
			return requestCenter;
		}
	}

	public static GoldStore GoldStore
	{
		get
		{
			return goldStore;
		}
	}

	public static GiftManager GiftManager
	{
		get
		{
			return giftManager;
		}
	}
	
	public static GachaponManager GachaponManagerInstance
	{
		get
		{
			return gachaponManager;
		}
	}

	public static HolidayEventRewardManager HolidayRewardManager
	{
		get
		{
			return holidayRewardManager;
		}
	}

	public static string HostName
	{
		get
		{
			return hostName;
		}
	}

	/// <summary>
	/// Always true, so every store is told to keep user data locally.
	/// </summary>
	public static bool SaveUserDataLocally
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Passed to FileManager in Init, so save files follow the social user id.
	/// </summary>
	private static string GetSocialUserIdCallback()
	{
		return SocialHelper.SocialUserId;
	}
	
	/// <summary>
	/// Valid only after Init has created the engine.
	/// </summary>
	public static void StartCoroutine(System.Collections.IEnumerator routine)
	{
		engine.StartCoroutine(routine);
	}

	public static void AddCustomModule(IModule customModule)
	{
		// A module added after a store rebuild is first invoked on the next initUserData.
		initModuleEvent += customModule.Init;
	}

	public static void RegisterAdService(Type type, IAdvertisingService adService)
	{
		if(advertisingHandler != null)
		{
			advertisingHandler.RegisterService(type, adService);
			advertisingHandler.InitAdService(type, PPLSDKConfig.inst.AdsTestMode);
		}
	}

	public static void ShowAd(Action<AdvertisingHandler.AdShowResult> onComplete)
	{
		if(advertisingHandler != null)
		{
			advertisingHandler.Show(onComplete);
		}
	}
	
	private static void BackendCallStarted(string url, string method)
	{
		DebugEx.Print(Channel.PPLSDKCallbacks, "BEGAN: " + url + ", method : " + method);

		if (ServerCallStarted != null) 
		{
			ServerCallStarted(url, method);
		}
	}

	private static void BackendCallEnded(string url, string method)
	{
		DebugEx.Print(Channel.PPLSDKCallbacks, "ENDED: " + url + ", method : " + method);

		if (ServerCallEnded != null) 
		{
			ServerCallEnded(url, method);
		}
	}

	private static void SendAdvertisingId()
	{
		if(advertisingHandler != null)
		{
			advertisingHandler.SendAdvertisingToken();
		}
	}
	
	/// <summary>
	/// Unsubscribing before the handler is replaced stops an old handler from still raising
	/// ServerCallStarted and ServerCallEnded.
	/// </summary>
	private static void removeBackendHandlerEventListeners()
	{
		if(backendHandler != null)
		{
			backendHandler.RequestStarted -= BackendCallStarted;
			backendHandler.RequestStopped -= BackendCallEnded;
		}
	}

	private static void InitDataCore()
	{
		if (PPLSDKConfig.inst.TargertServer == PPLSDKConfig.Servers.Production) 
		{
			NorneRel.ServicesConfig.inst.TargetDataServer = NorneRel.ServicesConfig.Servers.Production;
		} 
		else 
		{
			NorneRel.ServicesConfig.inst.TargetDataServer = NorneRel.ServicesConfig.Servers.Staging;
		}

		// This local shadows the field, and its requests do not raise the Server call events.
		// Without an access token the sync controller receives null.
		IBackendHandler backendHandler = null;
		if (!string.IsNullOrEmpty (accountManager.AccessToken)) {
			backendHandler = new NorneRel.BackendHandler ();
			backendHandler.Init (engine, gameId, gameToken, gameVersion, AccountId, UserItemId, accountManager.AccessToken, 20f);
		}

		// Initialize engine
		NorneRel.Data.DataCenter.Inst.Initialize()
			// Initialize with controller
			.WithSyncController(new NorneRel.Data.SyncController(new NorneRel.Data.DataStorage(AccountId), backendHandler))
			// Initialize with engine
			.WithMonoEngine(new NorneRel.Utilities.Mono.MonoUtility(false));

		// Load from local storage
		NorneRel.Data.DataCenter.Inst.LoadAll();

		// Sync from server
		NorneRel.Data.DataCenter.Inst.Pull();
	}
	
	private static void initUserData()
	{
		// Local storage is keyed by account id.
		localStorage = new LocalStorage(AccountId);

		// The online setup needs a token, a user item id and an account id. Otherwise any earlier
		// handler is dropped and the stores are built with a null handler.
		if (!string.IsNullOrEmpty(accountManager.AccessToken) && UserItemId != null && AccountId != null)
		{
			// Remove the subscribed events if exists
			removeBackendHandlerEventListeners();

			// Else if it is not logged in, create new backendhandler with new info
			backendHandler = new BackendHandler();
			backendHandler.RequestStarted += BackendCallStarted;
			backendHandler.RequestStopped += BackendCallEnded;
			backendHandler.Init(engine, gameId, gameToken, gameVersion, AccountId, UserItemId, accountManager.AccessToken, 20f);
			
			requestCenter = new RequestCenter(socialHelper, backendHandler);
			advertisingHandler.SetBackendHandler(backendHandler);
			
			// The component is added only once to the engine object and is re-initialised on each
			// login.
			if(pushNotificationManager == null)
			{
				pushNotificationManager = engine.gameObject.AddComponent<PushNotificationManager>();
			}

			pushNotificationManager.Init(backendHandler);
		}
		else if(backendHandler != null)
		{
			// Remove the subscribed events if exists
			removeBackendHandlerEventListeners();
			
			backendHandler = null;
			
			if(advertisingHandler != null)
			{
				advertisingHandler.SetBackendHandler(null);
			}
		}

		InitDataCore();

		// Dispose goldstore object if it exists		
		if(goldStore != null) {
			goldStore.Destroy();
		}
		
		// UserController is the same
		if (previousPPLLocalStroage == null)
		{
			// Init playerprogress store
			playerProgressStore = new PlayerProgressStore(localStorage, backendHandler, true, SaveUserDataLocally);
			
			if (IsLoggedIn)
			{
				// Init friend store
				friendStore = new FriendStore(localStorage, backendHandler);
			}

			// Init gold store
			goldStore = new GoldStore();
			goldStore.UseLocalData = SaveUserDataLocally;
			goldStore.InitStore(localStorage, backendHandler);

			giftManager = new GiftManager(localStorage, backendHandler);
			gachaponManager = new GachaponManager(localStorage, backendHandler);
			holidayRewardManager = new HolidayEventRewardManager(goldStore.RewardManager, giftManager);

			// Add custom module
			if(initModuleEvent != null)	{
				initModuleEvent(localStorage, backendHandler, null);
			}
			
			// isLoggingIn is cleared before the callback, so the callback may call Login again.
			isLoggingIn = false;
			// The Init callback takes priority, so the first run after Init reports to it and
			// later runs report to the login callback.
			onInitCallback(true);
			
			// Call PlayerProgressStoreChangedEvent, this will start sending listeners requests to get all PlayerProgressStore members to get assigned
			if(PlayerProgressStoreChangedEvent != null)
			{
				PlayerProgressStoreChangedEvent();
			}
		}
		else
		{
			// We are at a case that device is not a facebook user before and is going to be a facebook user (and also this second condition can 
			// also happen when logging from one user to another user, so core should first setup all physical local storage infos, merge user data
			// with the temp locastorage that was created and continue

			// merge player progress
			playerProgressStore = new PlayerProgressStore(localStorage, backendHandler, false, SaveUserDataLocally);
			playerProgressStore.MergePlayerProgress(previousPPLLocalStroage, onUserDataInitCallback);
			
			if (IsLoggedIn)
			{
				// onLoginCallback reports success only once this friend callback has also
				// succeeded.
				friendStore = new FriendStore(localStorage, backendHandler, onFriendInitCallback);
			}

			giftManager = new GiftManager(localStorage, backendHandler, previousPPLLocalStroage);
			gachaponManager = new GachaponManager(localStorage, backendHandler, previousPPLLocalStroage);

			// Add custom module
			if(initModuleEvent != null)	{
				initModuleEvent(localStorage, backendHandler, previousPPLLocalStroage);
			}

			// Moves DataCenter data from the earlier account id to the new one.
			NorneRel.Data.DataCenter.Inst.Transfer(prevAccountId);
		}
	}
	
	private static void onAccountInit(bool success)
	{
		initUserData();

		// Without a login, the current storage is remembered so that a later Login merges the
		// guest progress.
		if (accountManager.LogStatus == LoginType.NotLoggedIn)
		{
			previousPPLLocalStroage = playerProgressStore.GetLocalStorage();
			prevAccountId = accountManager.AccountId;
		}
	}

	private static void onAccountLogin(bool success, string message) 
	{
		if (success) 
		{
			initUserData();

			if(OnServerLoginEvent != null)
			{
				OnServerLoginEvent(success);
			}

			SendAdvertisingId();
		}
		else 
		{							
			// A failed login leaves the current stores as they were.
			isLoggingIn = false;

			if(loginCallback != null)
			{
				loginCallback(false);
				loginCallback = null;
			}
		}
	}

	/// <summary>
	/// Each callback is invoked at most once and cleared afterwards.
	/// </summary>
	private static void onInitCallback(bool success)
	{
		if(initCallback != null)
		{
			initCallback(success);
			initCallback = null;
		}
		else if(loginCallback != null)
		{
			loginCallback(success);
			loginCallback = null;
		}
	}

	private static void onLoginCallback(bool success)
	{
		isLoggingIn = false;

		if(loginCallback != null)
		{
			// Any failure logs out and reports false once. Success is reported only when all three
			// flags are set.
			if(!success)
			{
				Logout();
				loginCallback(false);
				loginCallback = null;
			}
			else if (isUserDataInit && isGoldStoreInit && isFriendDataInit)
			{
				loginCallback(true);
				loginCallback = null;
			}
		}
	}

	private static void onUserDataInitCallback(bool success)
	{			
		// onLoginCallback runs before the gold store exists here, so isGoldStoreInit is still
		// false and success cannot be reported yet.
		isUserDataInit = success;
		onLoginCallback(success);

		if(success)
		{
			// Init gold store
			goldStore = new GoldStore();
			goldStore.UseLocalData = SaveUserDataLocally;
			goldStore.InitStore(localStorage, backendHandler, onGoldStoreInitCallback, previousPPLLocalStroage);
			holidayRewardManager = new HolidayEventRewardManager(goldStore.RewardManager, giftManager);
			// The previous storage is cleared only after the gold store has taken it, so the next
			// initUserData builds fresh stores.
			previousPPLLocalStroage = null;
		}

		// Call PlayerProgressStoreChangedEvent, this will start sending listeners requests to get all PlayerProgressStore members to get assigned
		// It will also call IsPurchased callback since UseLocalData is false at this stage
		if(PlayerProgressStoreChangedEvent != null)
		{
			// This event fires whether or not the merge succeeded.
			PlayerProgressStoreChangedEvent();
		}
	}
	
	private static void onFriendInitCallback(bool success)
	{
		isFriendDataInit = success;
		onLoginCallback(success);
	}
	
	private static void onGoldStoreInitCallback(bool success)
	{
		isGoldStoreInit = success;
		onLoginCallback(success);
	}	
}
