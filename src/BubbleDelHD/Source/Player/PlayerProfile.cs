/*
 * Serves as the shared player-state access point, created lazily by GetInstance. Sound toggles,
 * rating, tutorial, cutscene, ad-cooldown and chapter flags live in PlayerPrefs. Structures, pub
 * inventory, equipped pubs, mystery boxes, pearls and mana live in the save module's Data object.
 * Gold, hearts and level or gate progress are forwarded to SDK stores and to progress and item
 * controllers. The structure, mystery-box, equipped-pub and pearl setters change Data only in
 * memory, so Save must follow them; the pub inventory methods call Save themselves.
 */
using UnityEngine;
using System;
using BubbleGame;
using System.Globalization;
using System.Collections.Generic;
using static PPLSDK;
using System.Linq;
using NorneRel;
using NorneRel.Data;

public class PlayerProfile
{
	/// <summary>
	/// PlayerPrefs keys for the sound toggles: SaveSettings writes 1 for on and -1 for off, and
	/// LoadSoundProfile treats a missing key as on.
	/// </summary>
	public const string SFX_SETTING_KEY = "SFXSettings";
	public const string BGM_SETTING_KEY = "MusicSettings";
	
	public const string CURRENTLY_EQUIPPED_GACHAPON_KEY = "CURRENTLY_EQUIPPED_GACHAPON_KEY";
	public const string GACHAPON_INVENTORY = "GACHAPON_INVENTORY";
	/// <summary>
	/// Stored as int 1 or 0 by SetMapTutorialComplete.
	/// </summary>
	public const string MAP_TUTORIAL_COMPLETE = "MAP_TUTORIAL_COMPLETE";
	
	/// <summary>
	/// Holds, as a round-trip string, the time from which the next video ad counts as available.
	/// </summary>
	public const string NEXT_VIDEO_AD_TIME = "NEXT_VIDEO_AD_TIME";
	/// <summary>
	/// Stored as the text "yes" or "no".
	/// </summary>
	public const string HAS_RATED = "HAS_RATED";
	
	/// <summary>
	/// Standard round-trip date format, so ParseExact with the invariant culture reads back exactly
	/// what ToString wrote with it.
	/// </summary>
	public const string TimeFormat = "O";
	
	// Progress-related Constants
	private const string CURRENT_CHAPTER = "CURRENT_CHAPTER";
	private const string STRUCTURE_STATUS_SUFFIX = "_STATUS";
	/// <summary>
	/// Appended to a structure id to form the PlayerPrefs key written by SetStructureCooldown, e.g.
	/// "well" becomes "well_FILL".
	/// </summary>
	private const string STRUCTURE_FILL_SUFFIX = "_FILL";
	
	/// <summary>
	/// Its Data object is read and edited in place by the structure, pub, mystery-box, pearl and
	/// mana members below.
	/// </summary>
	private PlayerSaveDataModule saveDataModule;
	/// <summary>
	/// Set to the shared data center; ResetPlayerSaveData clears that same center through
	/// DataCenter.Inst.
	/// </summary>
	private IDataCenter storage;
	
	public bool booster1 = false;
    public bool booster2 = false;
    public bool booster3 = false;

	// New Data
	private int selectedLevel;
	private string selectedLevelName;
	
	private bool musicEnabled;
	/// <summary>
	/// Replaced in the constructor by the value LoadSoundProfile reads.
	/// </summary>
	private bool sfxEnabled = true;
	
    /// <summary>
    /// Private, so instances come only from GetInstance; it builds the save module over the data
    /// center and then reads the sound toggles.
    /// </summary>
    private PlayerProfile()
    {        
        storage = DataCenter.Inst;
		//Get SaveDataModule as well
		saveDataModule = new PlayerSaveDataModule(storage);
		LoadSoundProfile();
    }
    
    /// <summary>
    /// Created on the first GetInstance call and reused afterwards.
    /// </summary>
    private static PlayerProfile SINGLE_INSTANCE = null;
	
	/// <summary>
	/// Flushes PlayerPrefs right away, storing "yes" or "no".
	/// </summary>
	public void SetPlayerHasRated(bool hasRated)
	{
		string ratedText = "no";
		if(hasRated)
		{
			ratedText = "yes";
		}
		
		PlayerPrefs.SetString(HAS_RATED, ratedText);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A missing key reads as an empty string and so counts as not rated; ToLower makes "YES" count
	/// too.
	/// </summary>
	public bool GetPlayerHasRated()
	{
		string hasRatedString = PlayerPrefs.GetString(HAS_RATED);
		if(hasRatedString.ToLower() == "yes")
		{
			return true;
		}
		
		return false;
	}
	
	public PlayerSaveDataModule GetPlayerSavedData()
	{
		return saveDataModule;
	}
	
	/// <summary>
	/// Fetches the adventure map loader singleton before building the profile, so it exists first.
	/// </summary>
	public static PlayerProfile GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
            AdventureMapLoader.GetInstance();
            SINGLE_INSTANCE = new PlayerProfile();
		}
		return SINGLE_INSTANCE;
	}
	
    /// <summary>
    /// Logs each owned pub with its level at error level, e.g. ids a and b at levels 1 and 3 give
    /// "Gach in inv: a (1), b (3), ".
    /// </summary>
    public void PrintOutGachaponInventory()
    {
        string[] gachaponsInInventory = GetInstance().GetListOfPubInInventory();
        string total = string.Empty;
        for (int x = 0; x < gachaponsInInventory.Length; ++x)
        {
            total += gachaponsInInventory[x] + " (" + GetInstance().GetGachaponLevel(gachaponsInInventory[x]) + "), ";
        }
        Debug.LogError("Gach in inv: " + total);
    }
    
	/// <summary>
	/// With no stored date, it stores now and returns 0, so the first check reports an ad as
	/// available. SetVideoAdCooldownDate calls back into this method, but the string is non-empty
	/// by then, so the recursion ends after one level. Otherwise it returns whole seconds until the
	/// stored date, truncated toward zero and negative once passed: 90.7 s ahead gives 90, 5.2 s
	/// past gives -5.
	/// </summary>
	public int GetVideoAdCooldownTimeInSeconds()
	{
		string nextVideoAdDateInString = PlayerPrefs.GetString(NEXT_VIDEO_AD_TIME);
		if(nextVideoAdDateInString == string.Empty 
			|| nextVideoAdDateInString == null)
		{
			SetVideoAdCooldownDate(DateTime.Now);
			return 0;
		}

		DateTime nextVideoAdDate = DateTime.ParseExact(nextVideoAdDateInString, TimeFormat, CultureInfo.InvariantCulture);
		DateTime currentDate = DateTime.Now;
		int secondsRemaining = (int)(nextVideoAdDate - currentDate).TotalSeconds;
		return secondsRemaining;
	}
	
	/// <summary>
	/// True once the stored date is reached or passed.
	/// </summary>
	public bool IsVideoAdAvailable()
	{
		int secondsRemaining = GetVideoAdCooldownTimeInSeconds();
		return secondsRemaining <= 0;
	}
	
	/// <summary>
	/// Stores the date in round-trip form and flushes, then reads the remaining time back through
	/// the getter.
	/// </summary>
	public void SetVideoAdCooldownDate(DateTime date)
	{
		string dateInString = date.ToString(TimeFormat);
		PlayerPrefs.SetString(NEXT_VIDEO_AD_TIME, dateInString);
		PlayerPrefs.Save();
		float secondsRemaining = GetVideoAdCooldownTimeInSeconds();
		int secondsToShow = (int)(secondsRemaining % 60);
		int minutesToShow = (int)(secondsRemaining / 60);
	}
	
	public int SelectedLevel
	{
		get { return selectedLevel; }
		set { selectedLevel = value; }
	}

	public void SetMapTutorialComplete(bool isComplete)
	{
		int completeData = 0;
		if(isComplete)
		{
			completeData = 1;
		}
		
		PlayerPrefs.SetInt(MAP_TUTORIAL_COMPLETE, completeData);		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Only a stored 1 counts; a missing key reads as 0, i.e. incomplete.
	/// </summary>
	public bool IsMapTutorialComplete()
	{
		int completeData = PlayerPrefs.GetInt(MAP_TUTORIAL_COMPLETE);		
		if(completeData == 1)
		{
			return true;
		}
		
		return false;
	}
	
	public string SelectedLevelName
	{
		get { return selectedLevelName; }
		set { selectedLevelName = value; }
	}
	
	public bool SFXEnabled
	{
		get{ return sfxEnabled; }
		set{ sfxEnabled = value; }
	}
	
	public bool MusicEnabled
	{
		get{ return musicEnabled; }
		set{ musicEnabled = value; }
	}
	
	/// <summary>
	/// Sound toggles are written first, then Data.timeStamp is set to local now, and only then is
	/// the module saved, so the stamp is included.
	/// </summary>
	public void Save()
	{	
		SaveSettings();
		
		saveDataModule.Data.timeStamp = DateTime.Now.ToString(TimeFormat);
		saveDataModule.Save();
	}
	
	/// <summary>
	/// Clears the whole data center, swaps in a fresh Data object, generates defaults on it and
	/// saves.
	/// </summary>
	public void ResetPlayerSaveData()
	{
		
		DataCenter.Inst.Clear();
		saveDataModule.Data = new DCPlayerSaveData();
		saveDataModule.GenerateDefaultData();
		
		Save();
	}
    
    public void ResetAllLevels()
    {
        UserProgressHandler.GetInstance().Controller.LockAllLevel();
    }
    
	/// <summary>
	/// Uses empty arrays rather than null, so the loops over these arrays keep working, then saves.
	/// </summary>
	public void ResetStructures()
	{
		saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
		saveDataModule.Data.pubInventory = new DCPubInventorySaveData[0];
		saveDataModule.Data.equippedPubs = new string[0];
		
		Save();
	}
	
	/// <summary>
	/// Writes both toggles without calling PlayerPrefs.Save.
	/// </summary>
	public void SaveSettings()
	{
		int saveMusic = MusicEnabled ? 1 : -1;
		PlayerPrefs.SetInt(BGM_SETTING_KEY, saveMusic);
		
		int saveSFX = SFXEnabled ? 1 : -1;
		PlayerPrefs.SetInt(SFX_SETTING_KEY, saveSFX);
	}
	
	/// <summary>
	/// Refreshes the "gold" UI value from the gold store, reloads the gachapon inventory, then
	/// empties the equipped pub list.
	/// </summary>
	public void Load()
	{	
		LoadSoundProfile();
		UIDataManager.Instance.ChangeValue("gold", GetGold().ToString());
		
		GachaponManagerInstance.LoadPlayerGachaponInventory(null);

		SetEquippedGachapon(new string[0]);
	}
	
	/// <summary>
	/// Default 1 makes a missing key mean enabled; any other value, including the -1 written by
	/// SaveSettings, means disabled.
	/// </summary>
	public void LoadSoundProfile()
	{
		int retrievedMusic = PlayerPrefs.GetInt(BGM_SETTING_KEY, 1);
		MusicEnabled = (retrievedMusic == 1) ? true : false;
		
		int retrievedSFX = PlayerPrefs.GetInt(SFX_SETTING_KEY, 1);
		SFXEnabled = (retrievedSFX == 1) ? true : false;
	}
	
	/// <summary>
	/// The success flag comes from the SDK gold store; the UI gold value is refreshed whether or
	/// not the spend went through.
	/// </summary>
	public bool SpendGold(int goldToSpend)
	{
		bool canSpend = PPLSDK.GoldStore.SpendGold(goldToSpend);
		UIDataManager.Instance.ChangeValue("gold", GetGold().ToString());
		return canSpend;
	}
	
	public void DebugGiveGold(int goldToGive)
	{
		PPLSDK.GoldStore.GiveGold(goldToGive);
		UIDataManager.Instance.ChangeValue("gold", GetGold().ToString());
	}
	
	/// <summary>
	/// Gold is kept by the SDK store, not in this profile's save data.
	/// </summary>
	public int GetGold()
	{
		return PPLSDK.GoldStore.GetGoldLeft();
	}
	
	/// <summary>
	/// Moves the heart count to the target by the difference: with 5 hearts, a target of 2 uses 3
	/// and a target of 7 adds 2. An equal target does nothing. The uint casts only ever see
	/// positive differences.
	/// </summary>
	public void DebugSetHearts(int newHearts)
	{
		int currentHeartAmount = GetHearts();
		if(newHearts < currentHeartAmount)
		{
			int numOfHeartsToUse = currentHeartAmount - newHearts;
			UserItemHandler.GetInstance().Controller.UseHeart((uint)numOfHeartsToUse);
		}
		else if(newHearts > currentHeartAmount)
		{
			int numberOfHeartsToAdd = newHearts - currentHeartAmount;
			UserItemHandler.GetInstance().Controller.AddHeart((uint)numberOfHeartsToAdd);
		}
	}
	
	public void AddHearts(uint numberOfHearts)
	{
		UserItemHandler.GetInstance().Controller.AddHeart(numberOfHearts);
	}

	public int GetMaxHearts()
	{
		return UserItemHandler.GetInstance().Controller.GetHeartSlotCount();
	}

	public bool IsHeartsFull()
	{
		return UserItemHandler.GetInstance().Controller.IsHeartFull();
	}

	public int GetHearts()
	{
		return UserItemHandler.GetInstance().Controller.Hearts;
	}
	
	public void UnlockLevel(int levelID)
	{
		UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(levelID, true, true);
	}
	
    /// <summary>
    /// Acts on selectedLevel. A stored score of 0 or less is treated as no record, and the level is
    /// first marked unlocked. Returns true only when the candidate is strictly higher: stored 1200
    /// with candidate 1200 gives false, while 1500 is stored and gives true.
    /// </summary>
    public bool SetHighScoreForCurrentLevelBeingPlayed(int newHighScoreCandidate)
    {		
		UserProgressController userProgressContrller = UserProgressHandler.GetInstance().Controller;
		int highScore = userProgressContrller.GetLevelHighScore(selectedLevel);
		if(highScore <= 0)
		{
			//Create
			Debug.LogWarning("Level Data for Level " + selectedLevel + " was not found. Creating...");
			userProgressContrller.SetLevelUnlocked(selectedLevel, true, true);
		}
		
		if(newHighScoreCandidate > highScore)
		{
			userProgressContrller.SetLevelHighScore(selectedLevel, newHighScoreCandidate);
			return true;
		}
		
		return false;
    }
    
    /// <summary>
    /// Does nothing for the coming-soon node. For a gate, the id passed on is the node that follows
    /// the gate; for an ordinary level, it is the selected id itself.
    /// </summary>
    public void UnlockNextlevel()
    {
		if(selectedLevel == LevelDataManager.ComingSoonNodeId)
		{
			return;
		}
		
		if(IsNodeAGate(selectedLevel))
		{
			int nextNodeId = UserProgressHandler.GetInstance().Controller.GetNextLevelId(selectedLevel);
				UserProgressHandler.GetInstance().Controller.UnlockNextLevel(nextNodeId);
		}
		else
		{
			UserProgressHandler.GetInstance().Controller.UnlockNextLevel(selectedLevel);
		}
    }
    
	/// <summary>
	/// Gates are told apart by id range alone: 10002 is a gate, 9999 is a level.
	/// </summary>
	public static bool IsNodeAGate(int levelId)
	{
		return levelId >= 10000;
	}
	
	public bool IsSelectedNodeAGate()
	{
		return IsNodeAGate(selectedLevel);
	}
	
    public int GetLastUnlockedLevel()
    {
        int levelUnlocked = UserProgressHandler.GetInstance().Controller.GetLastUnlockedNodeId(false);
        return levelUnlocked;
    }
    
    /// <summary>
    /// Locks everything before unlocking up to the given id, so nodes past it end up locked
    /// whatever the earlier progress was.
    /// </summary>
    public void SetLastUnlockedLevel(int newLastUnlockedLevel)
    {
        UserProgressHandler.GetInstance().Controller.LockAllLevel();
        UserProgressHandler.GetInstance().Controller.UnlockAllLevelToLevelId(newLastUnlockedLevel);
    }
    
    public int GetStarsForLevel(int pLevelId)
    {
        return UserProgressHandler.GetInstance().Controller.GetLevelStar(pLevelId, -1);
    }
    
    /// <summary>
    /// Returns the stored array itself, not a copy.
    /// </summary>
    public string[] GetCurrentlyEquippedPubs()
    {
        return saveDataModule.Data.equippedPubs;
    }
    
    /// <summary>
    /// Removes duplicates while keeping the first occurrence, so ["a","b","a"] becomes ["a","b"]. A
    /// null argument throws on Length. The result is not saved until Save runs.
    /// </summary>
    public void SetEquippedGachapon(string[] equippedPubs)
    {
        List<string> returnedEquippedPub = new List<string>();
        
        for(int x = 0; x < equippedPubs.Length; ++x)
        {
            if(returnedEquippedPub.Contains(equippedPubs[x]))
            {
                continue;
            }
            
            returnedEquippedPub.Add(equippedPubs[x]);
        }
    
        saveDataModule.Data.equippedPubs = returnedEquippedPub.ToArray();
    }
    
    /// <summary>
    /// Returns the first matching entry's level, or -1 when the pub is not owned.
    /// </summary>
    public int GetGachaponLevel(string gachaponId)
    {    
		for(int x = 0; x < saveDataModule.Data.pubInventory.Length; ++x)
		{
			if(saveDataModule.Data.pubInventory[x].pubId == gachaponId)
			{
				return saveDataModule.Data.pubInventory[x].pubLevel;
			}
		}
        return -1;
    }
    
    /// <summary>
    /// A pub that is not owned counts as unavailable.
    /// </summary>
    public bool IsPubAvailable(string gachaponId)
    {
		for(int x = 0; x < saveDataModule.Data.pubInventory.Length; ++x)
		{
			if(saveDataModule.Data.pubInventory[x].pubId == gachaponId)
			{
				return saveDataModule.Data.pubInventory[x].isAvailable;
			}
		}
		return false;
    }
    
    /// <summary>
    /// Lists every inventory id in stored order, whatever its isAvailable flag.
    /// </summary>
    public string[] GetListOfPubInInventory()
    {
		List<string> availablePubs = new List<string>();
		for(int x = 0; x < saveDataModule.Data.pubInventory.Length; ++x)
		{
			availablePubs.Add(saveDataModule.Data.pubInventory[x].pubId);
		}
		return availablePubs.ToArray();
    }
    
    public int GetNumberOfMapPiecesAcquiredForGate(int gateId)
    {
        return UserProgressHandler.GetInstance().Controller.GetNumberOfMapPiecesAcquiredForGate(gateId);
    }
    
    public bool DoesGateHaveEnoughMapPieces(int gateId)
    {
        return UserProgressHandler.GetInstance().Controller.CanPassGate(gateId);
    }
    
    /// <summary>
    /// Acts only on gate ids other than the coming-soon node. It unlocks the gate node, and if the
    /// SDK's gate progress lists this gate, buys exactly the map pieces still needed. It then
    /// unlocks the node after the gate.
    /// </summary>
    public void UnlockGate(int pGateId)
    {
        if(IsNodeAGate(pGateId)
		&& pGateId != LevelDataManager.ComingSoonNodeId)
        {
			int gateRequirement = LevelDataManager.GetChapterData(pGateId).NumberOfPassportRequired;
			UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(pGateId, true, true);
			
			List<GateProgressData> gateDatas = PPLSDK.PlayerProgressStore.GetPlayerProgress().AllGateData;
            for(int c = 0; c < gateDatas.Count; c++)
            {
                if(pGateId == gateDatas[c].GateId)
                {
                    UserProgressHandler.GetInstance().Controller.BuyMapPiece(
                        pGateId, 
                        UserProgressHandler.GetInstance().Controller.GetMapPieceNeededToPass(pGateId),
                        true);
                    break;
                }
            }
			
			UnlockLevel(UserProgressHandler.GetInstance().Controller.GetNextLevelId(pGateId));
        }
    }

    /// <summary>
    /// Same guard as UnlockGate; adds one map piece. Whenever the gate is passable after the
    /// purchase, it unlocks the next node and posts a world unlock to the activity feed, including
    /// on later calls.
    /// </summary>
    public void AddOneBoughtMapPieceToGate(int pGateId)
    {
        if(IsNodeAGate(pGateId)
		&& pGateId != LevelDataManager.ComingSoonNodeId)
        {
			int gateRequirement = LevelDataManager.GetChapterData(pGateId).NumberOfPassportRequired;
			UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(pGateId, true, true);
			
			UserProgressHandler.GetInstance().Controller.BuyMapPiece(pGateId, 1, true);
			if(UserProgressHandler.GetInstance().Controller.CanPassGate(pGateId))
			{
				UnlockLevel(UserProgressHandler.GetInstance().Controller.GetNextLevelId(pGateId));
				DCActivityFeedHelper.GetInstance().UnlockWorld();
				Debug.Log("You unlocked a gate. Yaaaay. God jooooob. Woohoo...");
			}
        }
    }
	
	/// <summary>
	/// Finds the chapter containing the last unlocked node and returns that chapter's gate id.
	/// </summary>
	public int GetCurrentChapterGateId()
	{
		UserProgressController controller = UserProgressHandler.GetInstance().Controller;
		UserNode lastNode = controller.GetLastUnlockedNode(false);
		ChapterData chapterWhereItStays = LevelDataManager.GetChapterData(lastNode.NodeId);
	    return chapterWhereItStays.GateId;
	}
	
	public bool IsNodeUnlocked(int pNodeId)
	{
		return UserProgressHandler.GetInstance().Controller.IsNodeUnlocked(pNodeId);
	}
	
	public void SetNodeUnlocked(int pNodeId, bool pIsUnlocked)
	{
		UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(pNodeId, pIsUnlocked, true);
	}
	
	/// <summary>
	/// Stores the chapter of the last unlocked node through ChapterWhereThePlayerCurrentlyIs, which
	/// flushes PlayerPrefs.
	/// </summary>
	public void SetPlayerToTheirLatestChapter()
	{
		UserProgressController controller = UserProgressHandler.GetInstance().Controller;
		UserNode lastNode = controller.GetLastUnlockedNode(false);
		ChapterData chapterWhereItStays = LevelDataManager.GetChapterData(lastNode.NodeId);
		ChapterWhereThePlayerCurrentlyIs = chapterWhereItStays.ChapterId;
	}
	
	/// <summary>
	/// The getter never returns less than 1: a missing key reads 0 and becomes 1, stored -3 becomes
	/// 1, and stored 4 stays 4. If reading throws, it writes 1 back and returns 1.
	/// </summary>
	public int ChapterWhereThePlayerCurrentlyIs
	{
		get
		{
			try
			{
				int inPrefs = PlayerPrefs.GetInt(CURRENT_CHAPTER);
				if(inPrefs < 1)
				{
					inPrefs = 1;
				}
				return inPrefs;
			}catch(Exception)
			{
				ChapterWhereThePlayerCurrentlyIs = 1;
				return 1;
			}
		}
		
		set
		{
			PlayerPrefs.SetInt(CURRENT_CHAPTER, value);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Checks only the first record with this id. An empty end date, or one that does not parse in
	/// round-trip form, gives false, and so does a missing record.
	/// </summary>
	public bool HasStructureConstructionBegan(string pStructureId)
	{
		for (int x = 0; x < saveDataModule.Data.structureSaveData.Length; ++x)
		{
			if (saveDataModule.Data.structureSaveData[x].structureId == pStructureId)
			{
				if(string.IsNullOrEmpty(saveDataModule.Data.structureSaveData[x].buildEndDate))
				{
					return false;
				}
				
				try
				{
					DateTime dateValue = DateTime.ParseExact(saveDataModule.Data.structureSaveData[x].buildEndDate, 
						TimeFormat, CultureInfo.InvariantCulture);
					return true;
				}catch(Exception)
				{
					return false;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The last record with this id wins, since the loop does not stop at a match. Returns -1 when
	/// no date is stored; otherwise whole seconds until the end, negative once it has passed.
	/// ParseExact throws a FormatException on any other date format.
	/// </summary>
	public float GetRemainingBuildTimeInSeconds(string pStructureId)
	{
		string structureDate = string.Empty;

		for (int x = 0; x < saveDataModule.Data.structureSaveData.Length; ++x)
		{
			if (saveDataModule.Data.structureSaveData[x].structureId == pStructureId)
			{
				structureDate = saveDataModule.Data.structureSaveData[x].buildEndDate;
			}
		}

		if(string.IsNullOrEmpty(structureDate))
		{
			return -1f;
		}

		DateTime dateValue = DateTime.ParseExact(structureDate, TimeFormat, 
			CultureInfo.InvariantCulture);
		DateTime currentTime = DateTime.Now;

		int secondsRemaining = (int)(dateValue - currentTime).TotalSeconds;
		return secondsRemaining;
	}

	/// <summary>
	/// Same calculation as GetRemainingBuildTimeInSeconds, applied to a pub's upgradeEndDate.
	/// </summary>
	public float GetRemainingPubUpgdradeTimeInSeconds(string pubId)
	{
		string pubDate = string.Empty;

		for (int x = 0; x < saveDataModule.Data.pubInventory.Length; ++x)
		{
			if (saveDataModule.Data.pubInventory[x].pubId == pubId)
			{
				pubDate = saveDataModule.Data.pubInventory[x].upgradeEndDate;
			}
		}

		if(string.IsNullOrEmpty(pubDate))
		{
			return -1f;
		}

		DateTime dateValue = DateTime.ParseExact(pubDate, TimeFormat, 
			CultureInfo.InvariantCulture);
		DateTime currentTime = DateTime.Now;

		int secondsRemaining = (int)(dateValue - currentTime).TotalSeconds;
		return secondsRemaining;
	}
	
	/// <summary>
	/// Writes the date under the structure id plus "_FILL" and flushes PlayerPrefs.
	/// </summary>
	public void SetStructureCooldown(string pStructureId, DateTime date)
	{
		string dateInString = date.ToString(TimeFormat);
		
		PlayerPrefs.SetString(pStructureId + STRUCTURE_FILL_SUFFIX, dateInString);
		PlayerPrefs.Save();
		float secondsRemaining = GetVideoAdCooldownTimeInSeconds();
		
		int secondsToShow = (int)(secondsRemaining % 60);
		int minutesToShow = (int)(secondsRemaining / 60);
	}
	
	/// <summary>
	/// A null array is replaced by an empty one even on this read path; the first matching record's
	/// flag is returned, or false when there is none.
	/// </summary>
	public bool IsStructureBuilt(string pStructureId)
	{
		if(saveDataModule.Data.structureSaveData == null)
		{
			saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
		}
		
		for (int x = 0; x < saveDataModule.Data.structureSaveData.Length; ++x)
		{
			if (saveDataModule.Data.structureSaveData[x].structureId == pStructureId)
			{
				return saveDataModule.Data.structureSaveData[x].isBuilt;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Updates the first matching record's end date, or appends a new record carrying only the id
	/// and date. Nothing is saved here.
	/// </summary>
	public void SetStructureBuildStatus(string pStructureId, DateTime buildEndTime)
	{
		if(saveDataModule.Data.structureSaveData == null)
		{
			saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
		}
		
		string dateInString = buildEndTime.ToString(TimeFormat);
		
		for (int x = 0; x < saveDataModule.Data.structureSaveData.Length; ++x)
		{
			if (saveDataModule.Data.structureSaveData[x].structureId == pStructureId)
			{
				saveDataModule.Data.structureSaveData[x].buildEndDate = dateInString;
				return;
			}
		}

		List<DCStructureSaveData> structureSaveDataHolder = new List<DCStructureSaveData>(saveDataModule.Data.structureSaveData);
		DCStructureSaveData newStructure = new DCStructureSaveData();
		newStructure.structureId = pStructureId;
		newStructure.buildEndDate = dateInString;
		
		structureSaveDataHolder.Add(newStructure);
		saveDataModule.Data.structureSaveData = structureSaveDataHolder.ToArray();
	}
	
	/// <summary>
	/// Same update-or-append as the date overload, but sets isBuilt.
	/// </summary>
	public void SetStructureBuildStatus(string pStructureId, bool isBuilt)
	{
		if(saveDataModule.Data.structureSaveData == null)
		{
			saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
		}
		
		for (int x = 0; x < saveDataModule.Data.structureSaveData.Length; ++x)
		{
			if (saveDataModule.Data.structureSaveData[x].structureId == pStructureId)
			{
				saveDataModule.Data.structureSaveData[x].isBuilt = isBuilt;
				return;
			}
		}

		List<DCStructureSaveData> structureSaveDataHolder = new List<DCStructureSaveData>(saveDataModule.Data.structureSaveData);
		DCStructureSaveData newStructure = new DCStructureSaveData();
		newStructure.structureId = pStructureId;
		newStructure.isBuilt = isBuilt;
		
		structureSaveDataHolder.Add(newStructure);
		saveDataModule.Data.structureSaveData = structureSaveDataHolder.ToArray();
	}
	
	/// <summary>
	/// A box counts as redeemed exactly when its id is present in the array.
	/// </summary>
	public bool IsMysteryBoxRedeemed(string pBoxId)
	{
		if(saveDataModule.Data.redeemedMysteryBoxes == null)
		{
			saveDataModule.Data.redeemedMysteryBoxes = new string[0];
		}
		
		for (int x = 0; x < saveDataModule.Data.redeemedMysteryBoxes.Length; ++x)
		{
			if (saveDataModule.Data.redeemedMysteryBoxes[x] == pBoxId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Keeps the array as a set: the id is added only when absent and redeemed, and removed only
	/// when present and not redeemed. The array is rebuilt in every case.
	/// </summary>
	public void SetMysteryBoxRedeem(string pBoxId, bool isRedeemed)
	{
		if(saveDataModule.Data.redeemedMysteryBoxes == null)
		{
			saveDataModule.Data.redeemedMysteryBoxes = new string[0];
		}
		
		bool foundData = false;
		for (int x = 0; x < saveDataModule.Data.redeemedMysteryBoxes.Length; ++x)
		{
			if (saveDataModule.Data.redeemedMysteryBoxes[x] == pBoxId)
			{
				foundData = true;
				break;
			}
		}
		
		List<string> redeemedBoxesHolder = new List<string>(saveDataModule.Data.redeemedMysteryBoxes);
		if(foundData)
		{
			if(isRedeemed)
			{
				//do nothing...
			}
			else
			{
				redeemedBoxesHolder.Remove(pBoxId);
			}
		}
		else
		{
			if(isRedeemed)
			{
				redeemedBoxesHolder.Add(pBoxId);
			}
			else
			{
				//do nothing...
			}
		}
        saveDataModule.Data.redeemedMysteryBoxes = redeemedBoxesHolder.ToArray();
	}
	
	/// <summary>
	/// The setter reads the old value before overwriting it, so the quest manager gets the change:
	/// 40 to 55 reports 15, and lowering reports a negative amount.
	/// </summary>
	public int Pearls
	{
		get
		{
			return saveDataModule.Data.pearls;
		}
		set
		{
			int pearlGiven = value - Pearls;
			DCQuestManager.GetInstance().TrackCollectionOfPearlsPlease(pearlGiven);
			saveDataModule.Data.pearls = value;
		}
	}
	
	/// <summary>
	/// The tutorial target string is itself the PlayerPrefs key; only a stored 1 counts.
	/// </summary>
	public bool IsTutorialComplete(string tutorialTarget)
	{
		if(!PlayerPrefs.HasKey(tutorialTarget))
		{
			return false;
		}
		return PlayerPrefs.GetInt(tutorialTarget) == 1? true : false;
	}
	
	public void SetTutorialComplete(string tutorialTarget)
	{
		PlayerPrefs.SetInt(tutorialTarget, 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes 0 only for keys already present, so tutorials never seen stay absent.
	/// </summary>
	public void ResetTutorial(string tutorialTarget)
	{
		if(!PlayerPrefs.HasKey(tutorialTarget))
		{
			return;
		}
		
		PlayerPrefs.SetInt(tutorialTarget, 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Key scheme shared with the reset methods: level tutorials use "Level_" plus the target,
	/// event tutorials the bare target, map tutorials the map id. Does nothing when no TutorialPool
	/// instance exists.
	/// </summary>
	public void CompleteAllTutorials()
	{
		if(TutorialPool.Instance != null)
        {
			TutorialPool.Instance.ForEachLevelTutorial((level) => { SetTutorialComplete("Level_" + level.target); });
			TutorialPool.Instance.ForEachEventTutorial((level) => { SetTutorialComplete(level.target); });
			TutorialPool.Instance.ForEachMapTutorial((map) => { SetTutorialComplete(map.id); });
        }
    }
    
    /// <summary>
    /// Also sends the player back to chapter 1.
    /// </summary>
    public void ResetAllTutorials()
    {
        ResetLevelTutorials();
        ResetMapTutorials();        
        ChapterWhereThePlayerCurrentlyIs = 1;
    }
    
    public void ResetLevelTutorials()
    {
        if(TutorialPool.Instance != null)
        {
            TutorialPool.Instance.ForEachLevelTutorial((level) => { ResetTutorial("Level_" + level.target); });
            TutorialPool.Instance.ForEachEventTutorial((level) => { ResetTutorial(level.target); });
        }
    }
    
    public void ResetMapTutorials()
    {
        if(TutorialPool.Instance != null)
        {
            TutorialPool.Instance.ForEachMapTutorial((map) => { ResetTutorial(map.id); });
        }
    }
	
	/// <summary>
	/// Uses the structure id directly as the PlayerPrefs key; only a stored 1 counts.
	/// </summary>
	public bool IsStructureOwnerFreed(string structureId)
	{
		if(!PlayerPrefs.HasKey(structureId))
		{
			return false;
		}
		else
		{
			return PlayerPrefs.GetInt(structureId) == 1? true : false;
		}
	}
	
	/// <summary>
	/// The value is clamped to 0..1, so 5 stores 1 and -2 stores 0; PlayerPrefs is not flushed.
	/// </summary>
	public void SetStructureOwnerFreed(string structureId, int isBuilt)
	{
		PlayerPrefs.SetInt(structureId, Mathf.Clamp(isBuilt, 0, 1));
	}
	
	/// <summary>
	/// An owned pub gains one level, capped at its gachapon maxLevel, so level 3 with a max of 3
	/// stays 3. An unowned pub is appended as a new entry. Both paths save.
	/// </summary>
	public void AddPUBToInventory(string pubId)
	{
		if(saveDataModule.Data.pubInventory == null)
		{
			saveDataModule.Data.pubInventory = new DCPubInventorySaveData[0];
		}
		
		List<DCPubInventorySaveData> pubInventoryHolder = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
		for (int counter = 0; counter < pubInventoryHolder.Count; ++counter)
		{
			if (pubInventoryHolder[counter].pubId == pubId)
			{
				pubInventoryHolder[counter].pubLevel = Mathf.Min(pubInventoryHolder[counter].pubLevel + 1, DCGachaponDataManager.GetInstance().GetGachaponData(pubId).maxLevel);
				Save();
				return;
			}
		}
		
		pubInventoryHolder.Add(new DCPubInventorySaveData(pubId));
		saveDataModule.Data.pubInventory = pubInventoryHolder.ToArray();
		Save();
	}
	
	/// <summary>
	/// Cutscene flags use "CUTSCENE_" plus the id; the reset and complete methods below do not
	/// flush PlayerPrefs.
	/// </summary>
	public bool IsCutsceneFinished(string id)
	{
		if(PlayerPrefs.HasKey("CUTSCENE_" + id))
		{
			return PlayerPrefs.GetInt("CUTSCENE_" + id) == 1;
		}
		return false;
	}
	
	public void ResetCutscene(string id)
	{
		if(!PlayerPrefs.HasKey("CUTSCENE_" + id))
			return;
		
		PlayerPrefs.SetInt("CUTSCENE_" + id, 0);
	}
	
	public void CompleteCutscene(string id)
	{
		PlayerPrefs.SetInt("CUTSCENE_" + id, 1);
	}
	
	public int GetMaxMana()
	{
		return saveDataModule.Data.maxMana;
	}

	/// <summary>
	/// For each matching entry, it marks the pub unavailable, removes it from the equipped list and
	/// sets the end time to now plus upgradeTimeInSeconds[level - 1]. For example, level 1 with
	/// element 0 of 120 ends two minutes from now. The pub's level must be at least 1 and within
	/// that array. It saves even when nothing matched.
	/// </summary>
	public void StartPubUpgrade(string pubId)
	{
		List<DCPubInventorySaveData> pubInventoryHolder = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
		bool noPubFound = true;
		for (int counter = 0; counter < pubInventoryHolder.Count; ++counter)
		{
			if (pubInventoryHolder[counter].pubId == pubId)
			{
				pubInventoryHolder[counter].isAvailable = false;
				int level = GetGachaponLevel(pubId);
				DateTime buildEndTime = DateTime.Now.Add(new TimeSpan(0, 0, DCGachaponDataManager.GetInstance().GetGachaponData(
				pubId).upgradeTimeInSeconds[level - 1]));
				pubInventoryHolder[counter].upgradeEndDate = buildEndTime.ToString(TimeFormat);

				List<string> pubHolder = new List<string>(GetCurrentlyEquippedPubs());
				int pubIndex = pubHolder.IndexOf(pubId);
				if(pubIndex > -1)
				{
					pubHolder.RemoveAt(pubIndex);
				}
				SetEquippedGachapon(pubHolder.ToArray());

				noPubFound = false;
			}
		}
		if(noPubFound)
		{
			Debug.LogError("Error: I CANNOT FIND THAT FISH!");
		}
		Save ();
	}

	/// <summary>
	/// Sets the end date to now, so the remaining time reads 0 or less; isAvailable stays false
	/// until CompletePubUpgrade runs.
	/// </summary>
	public void RemovePubUpgradeWaitTime(string pubId)
	{
		List<DCPubInventorySaveData> pubInventoryHolder = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
		bool noPubFound = true;
		for (int counter = 0; counter < pubInventoryHolder.Count; ++counter)
		{
			if (pubInventoryHolder[counter].pubId == pubId)
			{
				pubInventoryHolder[counter].isAvailable = false;
				int level = GetGachaponLevel(pubId);
				DateTime buildEndTime = DateTime.Now;
				pubInventoryHolder[counter].upgradeEndDate = buildEndTime.ToString(TimeFormat);
				noPubFound = false;
			}
		}
		if(noPubFound)
		{
			Debug.LogError("Error: I CANNOT FIND THAT FISH!");
		}
		Save ();
	}
	
	/// <summary>
	/// For the first match, it stamps the end date, marks the pub available, raises its level by
	/// one and saves. With no match, it logs and still saves.
	/// </summary>
	public void CompletePubUpgrade(string pubId)
	{
		List<DCPubInventorySaveData> pubInventoryHolder = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
		for (int counter = 0; counter < pubInventoryHolder.Count; ++counter)
		{
			if (pubInventoryHolder[counter].pubId == pubId)
			{
				pubInventoryHolder[counter].isAvailable = false;
				int level = GetGachaponLevel(pubId);
				DateTime buildEndTime = DateTime.Now;
				pubInventoryHolder[counter].upgradeEndDate = buildEndTime.ToString(TimeFormat);
				pubInventoryHolder[counter].isAvailable = true;
				pubInventoryHolder[counter].pubLevel += 1;
				Save();
				return;
			}
		}
		
		Debug.LogError("Error: I CANNOT FIND THAT FISH!");
		
		Save();
	}
	
	/// <summary>
	/// Two base slots plus the saved extraPUBSlot count, so 1 extra gives 3.
	/// </summary>
	public int GetNumberOfPubSlots()
	{
		int defaultPubSlot = 2;
		
		PlayerSaveDataModule playerDataSave = PlayerProfile.GetInstance().GetPlayerSavedData();
		defaultPubSlot += playerDataSave.Data.extraPUBSlot;
		return defaultPubSlot;
	}
}
