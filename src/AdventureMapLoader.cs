/*
 * Loads the adventure's chapter list from an XML app file and every level named in a JSON index,
 * and keeps each level twice: as its raw deserialized record and as a converted LevelData. A
 * lazily created singleton does all the loading in its constructor. It then hands GetLevelDataList
 * to LevelDataManager as a delegate and passes the loaded data to UserProgressHandler, so both
 * depend on the first GetInstance call. Lookups by numerical id scan the raw list, and a level's
 * objective type is inferred from which goal fields its raw record fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
public class AdventureMapLoader
{
	public const string LEVEL_LIST_FILENAME = "LevelList";
	private static AdventureMapLoader _INSTANCE;
 
	/// <summary>
	/// Both load steps must finish before the delegate and the progress handler are set up, since
	/// those use adventData and levelDataList.
	/// </summary>
	private AdventureMapLoader ()
	{
		LoadAdventureData ();
		LoadLevelDataList ();
		
		LevelDataManager.Init (new LevelDataManager.DelegateLoadLevelDataPack (GetLevelDataList));
		
		UserProgressHandler.GetInstance ().Initialize (adventData, levelDataList);
		UserItemHandler.GetInstance ().Initialize ();
	}
 
 
	private static string FILE_EXT = ".json";

	AdventureData adventData;
	List<LevelData> levelDataList;
	List<RawDCLevelData> rawDCLevelDataList;
	
	/// <summary>
	/// The instance is built on the first call, so that call also performs all the file reading and
	/// deserialization.
	/// </summary>
	public static AdventureMapLoader GetInstance()
	{
		if(_INSTANCE==null){
			_INSTANCE = new AdventureMapLoader();
		}
		return _INSTANCE;
	}
 	
	public AdventureData AdventureDataProperty {
		get { return adventData; }
	}
	
	public List<LevelData> LevelDataList {
		get { return levelDataList; }
	}
	
	public List<LevelData> GetLevelDataList ()
	{
		return levelDataList;
	}
	
	public List<RawDCLevelData> RawDcLevelDataList {
		get { return rawDCLevelDataList; }
	}
 
	/// <summary>
	/// Adds each chapter's inclusive id range plus one gate per chapter. For example, a chapter
	/// with ids 1 to 20 adds 20 levels and 1 gate, giving 21.
	/// </summary>
	public int NumberOfLevels {
		get {
			int levelCount = 0;
			foreach (ChapterData chapterData in adventData) {
				int levelsPerChapter = chapterData.LastLevelId - chapterData.FirstLevelId +1;
				levelCount += levelsPerChapter;
				levelCount++; // one for gate
			}
			return levelCount;
		}
	}
	
	/// <summary>
	/// Returns the first record with a matching id, or null if none matches;
	/// DetermineLevelObjectiveType treats null as BeatScore.
	/// </summary>
	public RawDCLevelData GetRawDCLevelData (int numericalId)
	{
		foreach (RawDCLevelData rawDcLevelData in rawDCLevelDataList) {
			if (rawDcLevelData.numericalID == numericalId) {
				return rawDcLevelData;
			}
		}
		
		return null;
	}
 	
	private void LoadAdventureData ()
	{
 		string fileContents = FileManager.LoadAppFile ("LevelData/AdventureData.xml");
		fileContents = fileContents.Trim ();
		adventData = XML.DeserializeObject<AdventureData> (fileContents);
		
		// Sorting by ChapterId makes later iteration follow chapter id order, whatever order the
		// XML lists them in.
		adventData.Sort (delegate(ChapterData c1, ChapterData c2) {
			return c1.ChapterId.CompareTo (c2.ChapterId);
		});
	}
	
	private void LoadLevelDataList ()
	{	
		levelDataList = new List<LevelData> ();
		rawDCLevelDataList = new List<RawDCLevelData>();
		
		var settings = new JsonFx.Json.JsonReaderSettings ();
		settings.TypeHintName = "__Type";
		settings.AllowNullValueTypes = true;
		
		string jsonText = FileManager.LoadAppFile ("LevelData/Levels/" + LEVEL_LIST_FILENAME + FILE_EXT);
		jsonText = jsonText.Trim ();
		
		var reader = new JsonFx.Json.JsonReader (jsonText);
		// The index is a JSON array of file names, and each name is used exactly as given, so it
		// must already carry its extension.
		string[] levelsToLoad = reader.Deserialize<string[]> ();
		
		foreach (string pLevelFileName in levelsToLoad) {
			string jsonText2 = FileManager.LoadAppFile ("LevelData/Levels/" + pLevelFileName);
			jsonText2 = jsonText2.Trim ();
			
			reader = new JsonFx.Json.JsonReader (jsonText2);
			RawDCLevelData rawDcLevelData = reader.Deserialize<RawDCLevelData> ();
			
			// Both lists are filled in the same order, so index i in each refers to the same
			// level.
			rawDCLevelDataList.Add (rawDcLevelData);
			levelDataList.Add (ConvertRawDCLevelDataToLevelData (rawDcLevelData));
		}
	}
	
	/// <summary>
	/// Checks run in priority order: a missing record gives BeatScore, any objective goal key gives
	/// CollectTarget, and the first positive cube goal gives Rescue, CollectLitter or CollectCube
	/// depending on the flags. For example, cubesGoals of 0, 0, 5 with isLitter set and rescue
	/// unset gives CollectLitter, while all-zero cube goals fall through to BeatScore.
	/// </summary>
	public DiggyCubesGameScene.LevelObjectiveType DetermineLevelObjectiveType (int pNumericalId)
	{
		RawDCLevelData rawDcLevelData = GetRawDCLevelData (pNumericalId);
		if (rawDcLevelData == null) {
			return DiggyCubesGameScene.LevelObjectiveType.BeatScore;
		}
		else if (rawDcLevelData.objectiveGoals != null && rawDcLevelData.objectiveGoals.Keys.Count > 0) {
			return DiggyCubesGameScene.LevelObjectiveType.CollectTarget;
		}
		else if (rawDcLevelData.cubesGoals != null && rawDcLevelData.cubesGoals.Count > 0) {
			for (int i = rawDcLevelData.cubesGoals.Count, j = 0; j < i; j++) {
				if (rawDcLevelData.cubesGoals [j] > 0) {
					if(rawDcLevelData.rescue)return DiggyCubesGameScene.LevelObjectiveType.Rescue;
					if(rawDcLevelData.isLitter)return DiggyCubesGameScene.LevelObjectiveType.CollectLitter;
					return DiggyCubesGameScene.LevelObjectiveType.CollectCube;
				}
			}
			
		}

		return DiggyCubesGameScene.LevelObjectiveType.BeatScore;
	}
	
	public static LevelData ConvertRawDCLevelDataToLevelData (RawDCLevelData rawDcLevelData)
	{
		LevelData rValue = new LevelData ();
		
		try{
		rValue.id = rawDcLevelData.numericalID;
		}catch(Exception){
			Debug.LogError("Error at");					
		}
		rValue.name = rawDcLevelData.levelName;
		// Score thresholds are stored in the order bronze, silver, gold; objConfig is always 0
		// here.
		rValue.scoreTarget = new List<int>(new int[]{ rawDcLevelData.scoreBronze,rawDcLevelData.scoreSilver,rawDcLevelData.scoreGold});
		rValue.objConfig = 0; 
		rValue.targetNumber = rawDcLevelData.cubesGoals;
		rValue.backgroundName = rawDcLevelData.bgSpriteName;
		rValue.bgm = rawDcLevelData.bgmName;
 		
		return rValue;
	}
}
