/*
 * Turns game moments into named analytics events and hands each one to the AnalyticsCenter
 * singleton, which passes it to every registered bridge. These moments include level starts and
 * results, purchases, screens, messages, logins and server calls. Every event starts from
 * getDefaultParameters(), a single entry holding JSON of player and device fields, and then adds
 * its own keys. PlayLevel records the level number and type that HeartOut, LevelSuccess,
 * LevelFailed and GameBoardAction report later; before PlayLevel runs they report level "000". The
 * one-time "First" events depend on PersistentStorage marker keys, and timed events are started
 * and ended by matching names.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JsonFx.Json;

public class Analytics
{
	public enum ScreenType
	{
		GoldScreen,
		CreditsScreen,
		EULAScreen,
		SupportScreen,
		PermaShopScreen,
		LevelEndScreen,
		MapScreen,
		SettingsScreen,
		ComingSoonScreen,
		GameScreen,
		PauseScreen,
		LoadingScreen,
		HeartRefillScreen,
		GateUnlockScreen,
		BriefScreen,
		NoMoreMovesScreen,
		RouletteScreen,
		Messages,
		QuestScreen,
		Bubblepedia
	}
	
	public enum ViralActionType
	{
		Action_304_RequestHeart,
		Action_305_SendMove,
		Action_306_SendHeart,
		Action_310_RequestPassport
	}
	
	protected int _lastLevelStarted;

	protected string _lastLevelType;

	#region Utility Methods

	protected string getFurthestLevel()
	{
		// Until progress data exists, the furthest level is reported as the first level, "001".
		if (UserProgressHandler.GetInstance().Controller == null)
		{
			return "001";
		}
		
		// Padded to three digits like every level number in these events: 7 becomes "007", while
		// 1234 stays "1234".
		return UserProgressHandler.GetInstance().Controller.GetLastUnlockedNodeId(false).ToString("D3");
	}

	protected string getDeviceModel()
	{
		return UnityEngine.SystemInfo.deviceModel;
	}

	protected string getInstallDate()
	{
		string installDate = PersistentStorage.GetString("InstallDate");

		// The first call with nothing stored records today's UTC date as yyyy/MM/dd. Later calls
		// read that value back, so the date is fixed at the first analytics call.
		if (string.IsNullOrEmpty(installDate))
		{
			installDate = DateTime.UtcNow.ToString("yyyy/MM/dd");
			PersistentStorage.SetStringIfNotExist("InstallDate", installDate);
		}

		return installDate;
	}

	protected string getFacebookID()
	{
		// Returns an empty string when the player is not logged in, so the JSON still contains the
		// key.
		return PPLSDK.IsLoggedIn ? PPLSDK.SocialUserId : string.Empty;
	}
	
	protected string getDeviceId()
	{
		return UnityEngine.SystemInfo.deviceUniqueIdentifier;
	}

	protected Dictionary<string, string> getDefaultParameters()
	{
		Dictionary<string, string> jsonDict = new Dictionary<string, string>
		{
			{"FacebookID", getFacebookID()},
			{"InstallDate", getInstallDate()},
			{"DeviceModel", getDeviceModel()},
			{"FurthestLevel", getFurthestLevel()},
			{"UnityDeviceId", getDeviceId()}
		};

		// All five fields go into one JSON string under a single key, so each event's dictionary
		// starts with exactly one entry. This keeps the count low for bridges that cap parameters,
		// such as Flurry with its maximum of 10.
		string jsonText = JsonWriter.Serialize(jsonDict);

		Dictionary<string, string> result = new Dictionary<string, string>
		{
			{"IxrarexAnalytics", jsonText}
		};

		return result;
	}

	#endregion Utility Methods

	#region API Methods
	
	public void PlayLevel(int levelnumber, string levelType, int goal, bool retrying = false, ScreenType fromscreen = ScreenType.MapScreen)
	{
		// Player plays 1st time
		bool firstplay = PersistentStorage.SetStringIfNotExist("001_PlayLevel" + levelnumber, string.Empty);
		// firstplay is the result of writing a per-level marker whose key uses the unpadded
		// number, for example "001_PlayLevel7". It is used as true only on the first play of that
		// level.
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("LevelNumber", levelnumber.ToString("D3"));
		data.Add("IsFirstTime", firstplay.ToString());
		// The same dictionary is reused and changed for every event below, so each later event
		// sees the keys added or removed before it.
		AnalyticsCenter.getInstance().logEventWithParameters("001_PlayLevel", data, false);

		// Dynamic code
		AnalyticsCenter.getInstance().logEventWithParameters("901_PlayLevel_" + levelnumber.ToString("D3"), data, false, true);
	
		if (retrying)
		{
			data.Remove("IsFirstTime");
			// Any screen other than MapScreen is reported as "LevelEndScreen". FromScreen stays in
			// data, so a retried first play also sends it with 104_LevelPlayFirst.
			data.Add("FromScreen", fromscreen == ScreenType.MapScreen ? "MapScreen" : "LevelEndScreen");
			AnalyticsCenter.getInstance().logEventWithParameters("002_RetryLevel", data, false);
		
			// Dynamic code
			AnalyticsCenter.getInstance().logEventWithParameters("902_RetryLevel_" + levelnumber.ToString("D3"), data, false, true);
		}

		if (firstplay)
		{
			// If the retry branch already removed the key, Dictionary.Remove just returns false.
			data.Remove("IsFirstTime");
			AnalyticsCenter.getInstance().logEventWithParameters("104_LevelPlayFirst", data, false);
		}

		// Stored for HeartOut, LevelSuccess, LevelFailed and GameBoardAction, which take no level
		// argument.
		_lastLevelStarted = levelnumber;
		_lastLevelType = levelType;
	}

	public void VisitLink(ScreenType fromScreen)
	{
		Dictionary<string, string> data = getDefaultParameters();
		
		// Only the settings screen and the coming-soon screen add FromScreen. From any other
		// screen the event carries the default parameters alone.
		if (fromScreen == ScreenType.SettingsScreen)
		{
			data.Add("FromScreen", "SettingsScreen");
		}
		else if (fromScreen == ScreenType.ComingSoonScreen)
		{
			data.Add("FromScreen", "ComingSoonScreen");
		}
		
		AnalyticsCenter.getInstance().logEventWithParameters("003_VisitFacebook", data, false);
	}

	public void HeartOut()
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("LevelNumber", _lastLevelStarted.ToString("D3"));
		
		// The "HeartOut" marker is shared by all levels, so 004 fires only on the first time
		// hearts run out. 005 fires on every call.
		if (PersistentStorage.SetStringIfNotExist("HeartOut", string.Empty))
		{
			AnalyticsCenter.getInstance().logEventWithParameters("004_HeartOutFirst", data, false);
		}
		
		AnalyticsCenter.getInstance().logEventWithParameters("005_HeartOut", data, false);
	}
	
	public void OpenApp()
	{
		// calculate the difference of days between now and last access, the difference is bigger than 0 then increment DAU
		bool doIncrement = true;
		// Today's UTC date with the time part removed, so comparisons work on whole days.
		DateTime dt = DateTime.UtcNow.Date;
		string lastSessionDateStr = PersistentStorage.GetString("Analytics_LastSessionDate");
		
		// DateTime.Parse throws FormatException when the stored text is not a date. The catch then
		// saves today's date and leaves doIncrement true, so the first open still sends
		// 006_DailyActive.
		try 
		{
			DateTime prevSessionDate = DateTime.Parse (lastSessionDateStr);
			if(dt.CompareTo(prevSessionDate) <= 0 || dt.Day == prevSessionDate.Day)
			{
				doIncrement = false;
			}
		}
		catch (FormatException)
		{
			lastSessionDateStr = dt.ToString();
			PersistentStorage.SetString("Analytics_LastSessionDate", lastSessionDateStr);
		}
	
		// Daily active
		if (doIncrement) 
		{
			AnalyticsCenter.getInstance().logEventWithParameters("006_DailyActive", getDefaultParameters(), false);
			// Today is saved only after the event is sent, so later opens on the same day find
			// today's date and send nothing.
			PersistentStorage.SetString("Analytics_LastSessionDate", dt.ToString());
		}
	}
	
	public void OpenAppFresh()
	{
		// Init InitTimeToInteract
		if (!PersistentStorage.Exists("FirstInteract"))
		{
			// Both events start as timed (isTimed true). 007 starts only while FirstInteract is
			// absent, and FirstAction writes that key on its first call; 008 starts on every fresh
			// open. Bridges that drop timed events, like the Facebook bridge, never send these.
			AnalyticsCenter.getInstance().logEventWithParameters("007_InitTimeToInteractFirst", getDefaultParameters(), true);
		}
		
		AnalyticsCenter.getInstance().logEventWithParameters("008_InitTimeToInteract", getDefaultParameters(), true);
	}
	
	public void FirstAction()
	{
		// End InitTimeToInteract
		if (PersistentStorage.SetStringIfNotExist("FirstInteract", string.Empty))
		{
			// Writing FirstInteract here ends 007 exactly once and stops OpenAppFresh from
			// starting it again. 008 ends on every call, matched to its start by name.
			AnalyticsCenter.getInstance().endTimedEvent("007_InitTimeToInteractFirst", getDefaultParameters());
		}
		
		AnalyticsCenter.getInstance().endTimedEvent("008_InitTimeToInteract", getDefaultParameters());
	}


	/// <summary>
	/// Builds an event name from a URL. Example: "/users/123/levels/45?x=1" with GET. The first
	/// pass turns "/123/" into "//", the second turns the trailing "/45" into "/", the query is cut
	/// at "?", and the result is "/users//levels/_GET". Numeric IDs collapse this way, so calls to
	/// the same endpoint share one event name.
	/// </summary>
	protected string extractURLForEventNaming(string CallID, string method)
	{
		// Regex remove numeric path segments && Remove everything after ? -> then append (callmethod)
		string eventName = Regex.Replace(Regex.Replace(CallID, @"/\d+/", "//"), @"/\d+", "/");
		int idxPar = eventName.IndexOf('?');
		if (idxPar != -1)
		{
			eventName = eventName.Remove(idxPar);
		}

		eventName = eventName + "_" + method;

		return eventName;
	}
	
	public void StartBackendAPICall(string CallID, string method = "GET")
	{
		string eventName = extractURLForEventNaming(CallID, method);

		Dictionary<string, string> data = getDefaultParameters();
		
		// Starts a timed event. EndBackendAPICall must get the same CallID and method so that the
		// derived name matches and the timer ends.
		AnalyticsCenter.getInstance().logEventWithParameters("020_ServerAPICall_" + eventName, data, true);
	}
	
	public void EndBackendAPICall(string CallID, string method = "GET")
	{
		string eventName = extractURLForEventNaming(CallID, method);

		Dictionary<string, string> data = getDefaultParameters();
		
		AnalyticsCenter.getInstance().endTimedEvent("020_ServerAPICall_" + eventName, data);
	}

	public void Start3rdPartyCall(string CallID)
	{
		// CallID is used as given, with no URL cleanup, so the start and end calls must pass
		// identical text.
		AnalyticsCenter.getInstance().logEventWithParameters("021_ThirdPartyAPICall_" + CallID, getDefaultParameters(), true);
	}

	public void End3rdPartyCall(string CallID)
	{
		AnalyticsCenter.getInstance().endTimedEvent("021_ThirdPartyAPICall_" + CallID, getDefaultParameters());
	}
	
	public void LevelSuccess(int score, int movesUsed, string moveConstraint, int playCount = 0)
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("LevelNumber", _lastLevelStarted.ToString("D3"));
		data.Add("Result", "Success");
		// 103_LevelPlayed is shared with LevelFailed and told apart only by Result. Result is
		// removed before the detailed events are sent.
		AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", data, false);

		data.Remove("Result");

		data.Add("LevelType", _lastLevelType);
		data.Add("Score", score.ToString());
		data.Add("MovesUsed", movesUsed.ToString());
		data.Add("MoveConstraint", moveConstraint);

		AnalyticsCenter.getInstance().logEventWithParameters("101_LevelSuccess", data, false);
		
		// There is one marker per level, so 105 fires on the first success of each level.
		// PlayCount is added only then, so it reaches the 903 dynamic event only on that first
		// success. At most seven keys are sent, including the default entry.
		if (PersistentStorage.SetStringIfNotExist("LevelSuccessFirst_" + _lastLevelStarted.ToString("D3"), string.Empty))
		{
			data.Add("PlayCount", playCount.ToString());
			AnalyticsCenter.getInstance().logEventWithParameters("105_LevelSuccessFirst", data, false);
		}

		// Dynamic code
		AnalyticsCenter.getInstance().logEventWithParameters("903_LevelSuccess_" + _lastLevelStarted.ToString("D3"), data, false, true);
	}

	public void LevelFailed(int score, float percentComplete)
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("LevelNumber", _lastLevelStarted.ToString("D3"));
		data.Add("Result", "Failure");
		AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", data, false);
		
		data.Remove("Result");
		
		data.Add("LevelType", _lastLevelType);
		data.Add("Score", score.ToString());
		// Converts the fraction to a percentage: 0.5 is sent as "50".
		data.Add("PercentComplete", (percentComplete * 100).ToString());
		
		AnalyticsCenter.getInstance().logEventWithParameters("102_LevelFailed", data, false);

		// Dynamic code
		AnalyticsCenter.getInstance().logEventWithParameters("904_LevelFailed_" + _lastLevelStarted.ToString("D3"), data, false, true);
	}
	
	public void ViewScreen(ScreenType type, ScreenType fromScreen)
	{
		Dictionary<string, string> data = getDefaultParameters();
		
		// Only these five screen types produce an event. Any other type builds the parameters and
		// sends nothing.
		if (type == ScreenType.PermaShopScreen)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("201_ViewPermaShop", data, false);
		}
		else if (type == ScreenType.GoldScreen)
		{
			// Uses the enum member's name, for example "MapScreen".
			data.Add("FromScreen", fromScreen.ToString());
			AnalyticsCenter.getInstance().logEventWithParameters("202_ViewGoldShop", data, false);
		}
		else if (type == ScreenType.CreditsScreen)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("401_ViewCredits", data, false);
		}
		else if (type == ScreenType.EULAScreen)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("402_ViewEULA", data, false);
		}
		else if (type == ScreenType.SupportScreen)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("403_ViewSupport", data, false);
		}
	}
	
	public void GetGold(int goldamount, ScreenType fromScreen)
	{
		Dictionary<string, string> data = getDefaultParameters();
		// The gold amount serves as ProductID and also names the per-pack event: 500 gives
		// "208_GetGold_Pack_500".
		data.Add("ProductID", goldamount.ToString());
		data.Add("FromScreen", fromScreen.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("204_GetGold", data, false);
		
		AnalyticsCenter.getInstance().logEventWithParameters("208_GetGold_Pack_" + goldamount, data, false);
		
		// 206 fires only once, guarded by the FirstGoldPurchaseDone marker.
		if (PersistentStorage.SetStringIfNotExist("FirstGoldPurchaseDone", string.Empty))
		{
			AnalyticsCenter.getInstance().logEventWithParameters("206_GetGoldFirst", data, false);
		}
	}
	
	public void GameBoardAction(string type)
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("LevelNumber", _lastLevelStarted.ToString("D3"));
		data.Add("ActionID", type);
		AnalyticsCenter.getInstance().logEventWithParameters("120_GameBoardAction", data, false);
	}

	public void SelectItem(string itemName)
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("ItemID", itemName);
		AnalyticsCenter.getInstance().logEventWithParameters("255_SelectItem", data, false);
	}

	public void SelectGold(int goldamount)
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("ProductID", goldamount.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("207_SelectGold_Pack_" + goldamount, data, false);
	}

	public void GetItem(string itemName)
	{
		Dictionary<string, string> data = getDefaultParameters();
		data.Add("ItemID", itemName);
		AnalyticsCenter.getInstance().logEventWithParameters("256_GetItem", data, false);
	}

	public void ViewMessage()
	{
		Dictionary<string, string> data = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("301_ViewMessages", data, false);
	}
	
	public void AcceptMessage(bool allOfThem)
	{
		Dictionary<string, string> data = getDefaultParameters();
		
		if (allOfThem == true)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("302_AcceptMessageAll", data, false);
		}
		else
		{
			AnalyticsCenter.getInstance().logEventWithParameters("303_AcceptMessageSome", data, false);
		}
	}

	public void FBLogin()
	{
		if (!PersistentStorage.Exists("FBFirstTimeEver"))
		{
			// 307 is sent only while FBFirstTimeEver is absent. All the login and logout events
			// here are timed (isTimed true), so bridges that drop timed events do not send them.
			AnalyticsCenter.getInstance().logEventWithParameters("307_FBLoginFirst", getDefaultParameters(), true);
		}

		AnalyticsCenter.getInstance().logEventWithParameters("308_FBLogin", getDefaultParameters(), true);
	}

	public void FBLogout()
	{
		AnalyticsCenter.getInstance().logEventWithParameters("309_FBLogout", getDefaultParameters(), true);
	}
	
	public void ViralAction(ViralActionType type)
	{
		// The event name comes straight from the enum member: "Action_304_RequestHeart" becomes
		// "304_RequestHeart".
		string eventName = type.ToString().Replace("Action_", string.Empty);
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, getDefaultParameters(), false);
	}

	protected string padZeroes(int value)
	{
		// The same three-digit padding that is applied inline to level numbers elsewhere in this
		// class.
		return value.ToString("D3");
	}

	#endregion API Methods
}
