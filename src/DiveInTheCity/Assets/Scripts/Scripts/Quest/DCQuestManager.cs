using System;
using UnityEngine;
using System.Collections.Generic;
using static PPLSDK;
using JsonFx.Json;

/// <summary>
/// Manages all Quest/Objective-related routines.
/// </summary>
public class DCQuestManager {
	/*
	 * A static instance of DCQuestManager
	 */
	private static DCQuestManager _INSTANCE;

	/// <summary>
	/// The dictionary of all quests available in our build.
	/// </summary>
	private Dictionary<int, DCQuestData> questDictionary;

	/// <summary>
	/// The file name for the serializer
	/// </summary>
	private const string DAILY_QUEST_FILE = "DailyQuest";
	private const string MAIN_QUEST_FILE = "MainQuest";
	/// <summary>
	/// PlayerPrefs key that stores the current main quest's order.
	/// </summary>
	private const string MAIN_QUEST = "MAIN_QUEST";
	/// <summary>
	/// MainQuestList.json in this folder holds an array of file names, each loaded as
	/// "MainQuestData/&lt;name&gt;.json".
	/// </summary>
	private static string STREAMING_ASSETS_PATH = "MainQuestData";
	private static string FILE_EXT = ".json";

	/// <summary>
	/// Gets the instance of the quest manager.
	/// </summary>
	public static DCQuestManager GetInstance() {
		if(_INSTANCE == null) {
			// The first call loads all quest files and saved quests right away, so a missing list
			// file throws from here.
			_INSTANCE = new DCQuestManager();
		}

		return _INSTANCE;
	}

	private DCQuestData currentMainQuest;
	public DCQuestData CurrentMainQuest {
		get {
			return currentMainQuest;
		}
	}

	private DCQuestData currentDailyQuest;
	public DCQuestData CurrentDailyQuest {
		get {
			// A missing daily quest is generated on read, and generating also saves it.
			if(currentDailyQuest == null) {
				GiveThePlayerADailyQuestPlease();
			}

			return currentDailyQuest;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DCQuestManager"/> class.
	/// </summary>
	private DCQuestManager() {
		// Order matters: the dictionary must be filled before the main quest is looked up in it.
		LoadQuestDataFilesPlease();
		LoadCurrentMainQuestPlease();
		LoadCurrentDailyQuest();
	}

	private void LoadCurrentDailyQuest() {
		// A missing save file or any load error falls back to a freshly generated daily quest.
		try {
			LocalStorage lStorage = 
				new LocalStorage(PPLSDK.AccountId);
			currentDailyQuest = lStorage.LoadUserData<DCQuestData>(
				DAILY_QUEST_FILE, false);
			if(currentDailyQuest == null) {
				GiveThePlayerADailyQuestPlease();
			}
		}
		catch(Exception) {
			GiveThePlayerADailyQuestPlease();
		}
	}

	private void LoadQuestDataFilesPlease() {
		questDictionary = new Dictionary<int, DCQuestData>();

		JsonReaderSettings lSettings = new JsonReaderSettings();
		lSettings.TypeHintName = "__Type";
		lSettings.AllowNullValueTypes = true;

		string mainQuestString = 
			FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" +
				"MainQuestList" + FILE_EXT);

		// Leading and trailing whitespace is removed before parsing.
		mainQuestString = mainQuestString.Trim();
		JsonReader lReader = new JsonReader(mainQuestString);
		string[] questFileNames = lReader.Deserialize<string[]>();

		foreach(string questFileName in questFileNames) {
			string questString =
				FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" +
				questFileName + FILE_EXT);
			questString = questString.Trim();
			JsonReader lQuestReader = new JsonReader(questString);
			DCQuestData lQuestData = lQuestReader.Deserialize<DCQuestData>();

			// Add throws on a duplicate order and stops the load, so each order must be unique
			// across files.
			questDictionary.Add(lQuestData.order, lQuestData);
		}
	}

	/// <summary>
	/// Loads the current main quest.
	/// </summary>
	private void LoadCurrentMainQuestPlease() {
		// GetInt returns 0 when the key is absent. The lookup then throws unless a quest has order
		// 0.
		int storedQuestId = 0;
		try {
			storedQuestId =
				UnityEngine.PlayerPrefs.GetInt(
					MAIN_QUEST);
			currentMainQuest = questDictionary[storedQuestId];
			LocalStorage lStorage = new LocalStorage(PPLSDK.AccountId);
			// A saved file replaces the dictionary copy so progress is kept; ?? keeps the
			// dictionary copy when no file exists.
			currentMainQuest = lStorage.LoadUserData<DCQuestData>(MAIN_QUEST_FILE, false) ?? currentMainQuest;
		} catch(Exception) {
			// If the lookup failed, the main quest is still null and order 1 becomes current.
			ActivateTheNextMainQuestPlease();
		}
	}

	/// <summary>
	/// Gives the Player a Daily Quest.
	/// </summary>
	private void GiveThePlayerADailyQuestPlease() {
		// Define all the valid shell levels for quests.
		int[] validShellGoals = new int[] {
			100, 150, 200
		};

		int[] validShellRewards = new int[] {
			100, 150, 200
		};
		
		int randomValId = 0;
		DCQuestData lDailyQuestData = new DCQuestData();
		lDailyQuestData.questId = string.Empty;
		lDailyQuestData.questDisplayName = string.Empty;
		// Above 10000 unlocked levels the goal is 10 to 19, since the integer Range excludes its
		// maximum. Otherwise it runs from 1 to the last unlocked level minus one, e.g. 5 unlocked
		// gives 1 to 4.
		if(PlayerProfile.GetInstance().GetLastUnlockedLevel() > 10000) {
			lDailyQuestData.levelGoal 
				= UnityEngine.Random.Range(10, 20);
		} else {
			lDailyQuestData.levelGoal 
			= UnityEngine.Random
				.Range(1, PlayerProfile.GetInstance().GetLastUnlockedLevel());
		}
		lDailyQuestData.pearlGoal = 0;
		lDailyQuestData.coralReefGoal = 0;
		// Shell goal and shell reward are drawn independently from 100, 150 and 200.
		lDailyQuestData.shellGoal
			= validShellGoals[UnityEngine.Random.Range(0,
				validShellGoals.Length)];
		lDailyQuestData.coralReefReward = 0;
		lDailyQuestData.pearlReward = 0;
		lDailyQuestData.shellReward
			= validShellRewards[UnityEngine.Random.Range(0,
				validShellRewards.Length)];
		// randomValId stays 0 here, so completion takes the default gold case.
		lDailyQuestData.goldReward
			= randomValId;

		// Saved at once so the generated quest survives a restart.
		LocalStorage lStorage = new LocalStorage(PPLSDK.AccountId);
		lStorage.SaveUserData(lDailyQuestData, DAILY_QUEST_FILE);
		currentDailyQuest = lDailyQuestData;
	}

	/// <summary>
	/// Saves the quests.
	/// </summary>
	private void SaveQuests() {
		// Both quests must be non-null here. The main quest's order goes to PlayerPrefs so the
		// next load can find it.
		LocalStorage lStorage = new LocalStorage(PPLSDK.AccountId);
		lStorage.SaveUserData(currentDailyQuest, DAILY_QUEST_FILE);
		lStorage.SaveUserData(currentMainQuest, MAIN_QUEST_FILE);
		UnityEngine.PlayerPrefs.SetInt(MAIN_QUEST, currentMainQuest.order);
	}

	/// <summary>
	/// Go to the next main quest in line (after completion).
	/// </summary>
	private void ActivateTheNextMainQuestPlease() {
		// With no current quest, order 1 is taken, and the dictionary must contain it or this
		// throws.
		if(currentMainQuest == null) {
			currentMainQuest = questDictionary[1];
			return;
		}

		try {
			// Past the last order, only an error is logged and the current quest stays as it is.
			currentMainQuest = questDictionary[currentMainQuest.order + 1];
		}
		catch(Exception) {
			Debug.LogError("No more quests!");
		}
	}

	/// <summary>
	/// Tracks the level completion please.
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	public void TrackLevelCompletionPlease(int levelId) {
		// A met goal is set to 0, which the completion checks treat as done.
		if(currentDailyQuest.levelGoal == levelId) {
			currentDailyQuest.levelGoal = 0;
		}

		if(currentMainQuest.levelGoal == levelId) {
			currentMainQuest.levelGoal = 0;
		}

		SaveQuests();
	}

	/// <summary>
	/// Tracks the structure construction please.
	/// </summary>
	/// <param name="structureId">Structure identifier.</param>
	public void TrackStructureConstructionPlease(string structureId) {
		// A goal is cleared only when the profile also reports the structure as built.
		if(currentMainQuest.structureGoal == structureId &&
			PlayerProfile.GetInstance().IsStructureBuilt(structureId)) {
			currentMainQuest.structureGoal = string.Empty;
		}

		if(currentDailyQuest.structureGoal == structureId &&
		   PlayerProfile.GetInstance().IsStructureBuilt(structureId)) {
			currentDailyQuest.structureGoal = string.Empty;
		}

		SaveQuests();
	}

	/// <summary>
	/// Tracks the collection of pearls please.
	/// </summary>
	/// <param name="numberOfPearls">Number of Pearls.</param>
	public void TrackCollectionOfPearlsPlease(int numberOfPearls) {
		// The result is clamped between 0 and the current goal, e.g. goal 150 minus 40 leaves 110
		// and minus 200 leaves 0. A negative count can never raise the goal.
		currentMainQuest.pearlGoal = UnityEngine.Mathf
			.Clamp(currentMainQuest.pearlGoal - 
			(int)numberOfPearls, 0, 
			currentMainQuest.pearlGoal);
		currentDailyQuest.pearlGoal = UnityEngine.Mathf
			.Clamp(currentDailyQuest.pearlGoal - 
			(int)numberOfPearls, 0, 
			currentDailyQuest.pearlGoal);
		SaveQuests();
	}

	/// <summary>
	/// Tracks the collection of shells please.
	/// </summary>
	/// <param name="numberOfShells">Number of Shells.</param>
	public void TrackCollectionOfShellsPlease(int numberOfShells) {
		currentMainQuest.shellGoal = UnityEngine.Mathf
			.Clamp(currentMainQuest.shellGoal - 
			(int)numberOfShells, 0, 
			currentMainQuest.shellGoal);
		currentDailyQuest.shellGoal = UnityEngine.Mathf
			.Clamp(currentDailyQuest.shellGoal - 
			(int)numberOfShells, 0, 
			currentDailyQuest.shellGoal);
		SaveQuests();
	}

	/// <summary>
	/// Tracks the collection of coral reefs please.
	/// </summary>
	/// <param name="numberOfCoralReefs">Number of Coral Reefs.</param>
	public void TrackCollectionOfCoralReefsPlease(int numberOfCoralReefs) {
		currentMainQuest.coralReefGoal = UnityEngine.Mathf
			.Clamp(currentMainQuest.coralReefGoal - 
			(int)numberOfCoralReefs, 0, 
			currentMainQuest.coralReefGoal);
		currentDailyQuest.coralReefGoal = UnityEngine.Mathf
			.Clamp(currentDailyQuest.coralReefGoal - 
			(int)numberOfCoralReefs, 0, 
			currentDailyQuest.coralReefGoal);
		SaveQuests();
	}

	/// <summary>
	/// Determines whether this instance is daily quest complete.
	/// </summary>
	/// <returns><c>true</c> if this instance is daily quest complete; 
	/// otherwise, <c>false</c>.</returns>
	public bool IsDailyQuestComplete() {
		// Daily completion ignores structureGoal; main completion requires it to be null or empty.
		if(currentDailyQuest.levelGoal <= 0 &&
		   currentDailyQuest.pearlGoal <= 0 &&
		   currentDailyQuest.coralReefGoal <= 0 &&
		   currentDailyQuest.shellGoal <= 0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether this instance is main quest complete.
	/// </summary>
	/// <returns><c>true</c> if this instance is main quest complete; 
	/// otherwise, <c>false</c>.</returns>
	public bool IsMainQuestComplete() {
		if(currentMainQuest.levelGoal <= 0 &&
		   currentMainQuest.pearlGoal <= 0 &&
		   currentMainQuest.coralReefGoal <= 0 &&
		   currentMainQuest.shellGoal <= 0 && 
		   string.IsNullOrEmpty(currentMainQuest.structureGoal)) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Completes the and reward daily quest please.
	/// </summary>
	public void CompleteAndRewardDailyQuestPlease() {
		// Pearls are added and the profile is saved before gold is redeemed.
		PlayerProfile.GetInstance().Pearls += currentDailyQuest.pearlReward;
		PlayerProfile.GetInstance().Save();
		// Rewards of 5, 10, 15, 20 and 25 map to matching gold rewards; any other value falls back
		// to the 5 reward.
		switch(currentDailyQuest.goldReward) {
		case 5:
			PPLSDK.GoldStore.RewardManager
				.RedeemReward("mysteryBoxGold_5", 0);
			break;
		case 10:
			PPLSDK.GoldStore.RewardManager
				.RedeemReward("mysteryBoxGold_10", 0);
			break;
		case 15:
			PPLSDK.GoldStore.RewardManager
				.RedeemReward("mysteryBoxGold_15", 0);
			break;
		case 20:
			PPLSDK.GoldStore.RewardManager
				.RedeemReward("mysteryBoxGold_20", 0);
			break;
		case 25:
			PPLSDK.GoldStore.RewardManager
				.RedeemReward("mysteryBoxGold_25", 0);
			break;
		default:
			PPLSDK.GoldStore.RewardManager
				.RedeemReward("mysteryBoxGold_5", 0);
			break;
		}
		// A new daily quest replaces the completed one before SaveQuests stores it.
		GiveThePlayerADailyQuestPlease();
		SaveQuests();
	}

	/// <summary>
	/// Completes the and reward quests please.
	/// </summary>
	public void CompleteAndRewardMainQuestPlease() {
		PlayerProfile.GetInstance().Pearls += currentMainQuest.pearlReward;
		PlayerProfile.GetInstance().Save();
		Debug.LogError("TODO: Reward player's gold from main quest");
		// Advancing before saving stores the new quest's order. At the last quest the completed
		// one stays current.
		ActivateTheNextMainQuestPlease();
		SaveQuests();
	}
}
