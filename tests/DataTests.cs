using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ObjectiveType = DiggyCubesGameScene.LevelObjectiveType;

// The game's data files and the player's profile, on a fresh device with no server, as the start loads them.
public class DataTests
{
	public DataTests()
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Assert.True(Sdk.Init());
	}

	static string[] List(string path)
	{
		return JsonFx.Json.JsonReader.Deserialize<string[]>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, path)));
	}

	[Fact]
	public void StartLoadsTheChaptersAndLevelsAndHandsThemOn()
	{
		AdventureMapLoader loader = AdventureMapLoader.GetInstance();

		Assert.Equal(new[] { 1, 2 }, loader.AdventureDataProperty.Select(c => c.ChapterId));
		Assert.Equal(new[] { 10001, 10002 }, loader.AdventureDataProperty.Select(c => c.GateId));
		Assert.Equal(Enumerable.Range(1, 10), loader.LevelDataList.Select(l => l.id));
		PlayerProfile.GetInstance().SelectedLevel = 7;
		Assert.Equal(new[] { 1200, 2400, 3600 }, LevelDataManager.GetSelectedLevelData().scoreTarget);
		Assert.Equal(2, LevelDataManager.GetChapterData(7).ChapterId);
		Assert.Equal(10001, UserProgressHandler.GetInstance().Controller.GetNextLevelId(5));
		Assert.Equal(5, UserItemHandler.GetInstance().Controller.Hearts);
	}

	[Fact]
	public void ProfileChangesAreReadBackByTheNextRun()
	{
		PlayerProfile profile = PlayerProfile.GetInstance();
		profile.UnlockLevel(4);
		profile.ChapterWhereThePlayerCurrentlyIs = 2;
		profile.DebugSetHearts(3);
		profile.Pearls = 40;
		profile.AddPUBToInventory("GEIKO");
		profile.SetEquippedGachapon(new[] { "GEIKO" });
		profile.CompleteCutscene("intro");
		profile.SetTutorialComplete("Level_1");
		profile.Save();

		Sdk.Restart();
		Assert.True(Sdk.Init());
		profile = PlayerProfile.GetInstance();
		Assert.Equal(4, profile.GetLastUnlockedLevel());
		Assert.Equal(2, profile.ChapterWhereThePlayerCurrentlyIs);
		Assert.Equal(3, profile.GetHearts());
		Assert.Equal(40, profile.Pearls);
		Assert.Equal(new[] { "GEIKO" }, profile.GetListOfPubInInventory());
		Assert.Equal(new[] { "GEIKO" }, profile.GetCurrentlyEquippedPubs());
		Assert.True(profile.IsCutsceneFinished("intro"));
		Assert.True(profile.IsTutorialComplete("Level_1"));
		Assert.False(profile.IsTutorialComplete("Level_2"));
	}

	[Fact]
	public void PetsStructuresAndMysteryBoxesAreListedFromTheirFiles()
	{
		string[] pets = List("GachaponData/GachaponList.json");
		Assert.Equal(pets, DCGachaponDataManager.GetInstance().GetGachaponIds());
		Assert.All(pets, id => Assert.Equal(id, DCGachaponDataManager.GetInstance().GetGachaponData(id).gachaponId));

		List<string> structures = new List<string>();
		DCStructureDataManager.GetInstance().ForEach((id, data) => { structures.Add(data.structureId); return false; });
		Assert.Equal(List("StructureData/StructureList.json"), structures);
		Assert.Equal(120, DCStructureDataManager.GetInstance().GetResourceCostForGate(10002, ResourceType.Shell));

		List<string> boxes = new List<string>();
		DCMysteryBoxDataManager.GetInstance().ForEach((id, data) => { boxes.Add(data.boxId); return false; });
		Assert.Equal(List("MysteryBoxData/MysteryBoxList.json"), boxes);
		Assert.Equal("BUBBLE_FISH", DCMysteryBoxDataManager.GetInstance().GetMysteryBoxData("BOX_3").gachaponReward);
	}

	[Fact]
	public void EachObjectiveTypeIsDecidedFromTheLevelsGoals()
	{
		AdventureMapLoader loader = AdventureMapLoader.GetInstance();
		Assert.Equal(new[] { ObjectiveType.BeatScore, ObjectiveType.CollectCube, ObjectiveType.CollectTarget, ObjectiveType.Rescue, ObjectiveType.CollectLitter },
			Enumerable.Range(1, 5).Select(loader.DetermineLevelObjectiveType));
		Assert.Equal(ObjectiveType.BeatScore, loader.DetermineLevelObjectiveType(99));
		Assert.All(loader.RawDcLevelDataList.SelectMany(l => l.objectiveGoals.Keys),
			key => Assert.True(Enum.IsDefined(typeof(Object_LevelGoalData.ObjectiveId), key), key));
	}

	[Fact]
	public void WinningUnlocksTheNextLevelAndTheGateOpensTheNextChapter()
	{
		PlayerProfile profile = PlayerProfile.GetInstance();
		profile.SelectedLevel = 1;
		profile.UnlockNextlevel();
		Assert.Equal(2, profile.GetLastUnlockedLevel());

		profile.SelectedLevel = 5;
		profile.UnlockNextlevel();
		Assert.True(profile.IsNodeUnlocked(10001));
		Assert.False(profile.IsNodeUnlocked(6));
		profile.AddOneBoughtMapPieceToGate(10001);
		profile.AddOneBoughtMapPieceToGate(10001);
		Assert.False(profile.IsNodeUnlocked(6));
		profile.AddOneBoughtMapPieceToGate(10001);
		Assert.True(profile.IsNodeUnlocked(6));
		profile.SetPlayerToTheirLatestChapter();
		Assert.Equal(2, profile.ChapterWhereThePlayerCurrentlyIs);
	}
}
