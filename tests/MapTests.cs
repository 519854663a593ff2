using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The adventure map as the program reaches it: a fresh device, the SDK started, the level data read, then the
// "AdventureMap_BC2" scene loaded and its frames run.
public class MapTests : IDisposable
{
	public void Dispose()
	{
		EngineHost.Reset();
	}

	// A new run of the game whose player has played up to lastLevel, on the map.
	static void OpenMap(int lastLevel)
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		foreach (Type type in new[] { typeof(PlayerProfile), typeof(AdventureMapLoader), typeof(UIDataManager), typeof(DCStructureDataManager),
			typeof(DCMysteryBoxDataManager), typeof(DCGachaponDataManager), typeof(DCQuestManager), typeof(DCSoundManager) })
			foreach (FieldInfo single in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == type))
				single.SetValue(null, null);
		AdventureMapController.CACHED_LAST_LEVEL = -1;
		AdventureMapController.enteredMap = false;
		AdventureMapController.IS_FIRST_LOAD = true;
		Assert.True(Sdk.Init());
		PlayerProfile.GetInstance().SetLastUnlockedLevel(lastLevel);
		EngineHost.LoadScene("AdventureMap_BC2");
		EngineHost.Run(8);
	}

	static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	static void Press(string path)
	{
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void MarkersShowTheProfilesLevelsWithThePlayerOnTheLastOne()
	{
		OpenMap(3);
		MapCube[] markers = UnityEngine.Object.FindObjectsOfType<MapCube>();
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 10001 }, markers.Select(m => m.LevelNumber).OrderBy(n => n));
		Assert.Equal(new[] { 1, 2, 3 }, markers.Where(m => m.IsUnlocked).Select(m => m.LevelNumber).OrderBy(n => n));
		MapCube third = markers.First(m => m.LevelNumber == 3);
		Assert.Equal(third.transform.localPosition, Find("AdventureMap/Player").transform.localPosition);
	}

	[Fact]
	public void AMarkerOpensTheBriefingWithTheLevelsObjectiveAndPlayGoesToTheLoaderWithThatLevel()
	{
		OpenMap(3);
		Press("Level2");
		EngineHost.Run(1);
		uMapBriefing briefing = (uMapBriefing)uGUIScreenManager.GetInstance().GetActiveScreen("MapLevelBriefingScreen");
		Assert.NotNull(briefing);
		Assert.Equal(AdventureMapLoader.GetInstance().GetRawDCLevelData(2).levelName, Find("MapLevelBriefingScreen/LevelName").GetComponent<Text>().text);

		Press("MapLevelBriefingScreen/PlayButton");
		EngineHost.Frame();
		Assert.Equal("IngameLoader", Application.loadedLevelName);
		Assert.Equal(2, PlayerProfile.GetInstance().SelectedLevel);
	}
}
