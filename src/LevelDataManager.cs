using System.Collections.Generic;

/// <summary>
/// The levels and chapters of the adventure, for the map and the game scene.
/// </summary>
public static class LevelDataManager
{
	public delegate List<LevelData> DelegateLoadLevelDataPack();

	private static DelegateLoadLevelDataPack loadLevelDataPack;

	public static void Init(DelegateLoadLevelDataPack pLoadLevelDataPack)
	{
		loadLevelDataPack = pLoadLevelDataPack;
	}

	public static AdventureData adventureData
	{
		get { return AdventureMapLoader.GetInstance().AdventureDataProperty; }
	}

	/// <summary>
	/// The gate after the last chapter, behind which more chapters are coming.
	/// </summary>
	public static int ComingSoonNodeId
	{
		get { return adventureData[adventureData.Count - 1].GateId; }
	}

	/// <summary>
	/// The chapter that holds the level, or that the gate closes.
	/// </summary>
	public static ChapterData GetChapterData(int pNodeId)
	{
		foreach (ChapterData chapterData in adventureData)
		{
			if (pNodeId == chapterData.GateId
				|| (pNodeId >= chapterData.FirstLevelId && pNodeId <= chapterData.LastLevelId))
			{
				return chapterData;
			}
		}
		return null;
	}

	public static LevelData GetSelectedLevelData()
	{
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		foreach (LevelData levelData in loadLevelDataPack())
		{
			if (levelData.id == selectedLevel)
			{
				return levelData;
			}
		}
		return null;
	}
}
