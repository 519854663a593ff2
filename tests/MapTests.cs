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

	// A new run of the game whose player has played up to lastLevel, on the map, signed in by signIn if given, with the
	// map tutorials done but those in tutorialsLeft.
	internal static void OpenMap(int lastLevel, string server = Sdk.ClosedServer, Action signIn = null, string[] tutorialsLeft = null)
	{
		Sdk.NewDevice(server);
		ReopenMap(() =>
		{
			if (signIn != null) signIn();
			PlayerProfile.GetInstance().SetLastUnlockedLevel(lastLevel);
			TutorialPool.Instance.ForEachMapTutorial(map => { if (tutorialsLeft == null || !tutorialsLeft.Contains(map.id)) PlayerProfile.GetInstance().SetTutorialComplete(map.id); });
		});
	}

	// A new run of the game on the device as it is, on the map; first is done once the SDK has started.
	internal static void ReopenMap(Action first = null)
	{
		NewRun();
		Assert.True(Sdk.Init());
		if (first != null) first();
		EngineHost.LoadScene("AdventureMap_BC2");
		EngineHost.Run(8);
	}

	// The game's singletons and the map's statics as a new run of the program finds them.
	internal static void NewRun()
	{
		Sdk.Restart();
		foreach (Type type in new[] { typeof(PlayerProfile), typeof(AdventureMapLoader), typeof(UIDataManager), typeof(DCStructureDataManager),
			typeof(DCMysteryBoxDataManager), typeof(DCGachaponDataManager), typeof(DCQuestManager), typeof(DCSoundManager) })
			foreach (FieldInfo single in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == type))
				single.SetValue(null, null);
		AdventureMapController.CACHED_LAST_LEVEL = -1;
		AdventureMapController.enteredMap = false;
		AdventureMapController.IS_FIRST_LOAD = true;
	}

	// The test run against a game server stand-in of its own.
	internal static void WithServer(Action<GameServer.Server> test)
	{
		GameServer.Server server = new GameServer.Server(0);
		server.Start();
		try
		{
			test(server);
		}
		finally
		{
			server.Stop();
		}
	}

	internal static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	// Each button pressed in turn, a second of frames after each.
	internal static void Tap(params string[] paths)
	{
		foreach (string path in paths)
		{
			Press(path);
			EngineHost.Run(1);
		}
	}

	// A uGUI Button's onClick, or NGUI's OnClick on the object.
	internal static void Press(string path)
	{
		GameObject button = GameObject.Find(path);
		Assert.NotNull(button);
		if (button.GetComponent<Button>() != null) button.GetComponent<Button>().onClick.Invoke();
		else
		{
			Assert.Contains(button.GetComponents<MonoBehaviour>(), c => c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
			button.SendMessage("OnClick");
		}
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
		Tap("Level3");
		uMapBriefing briefing = (uMapBriefing)uGUIScreenManager.GetInstance().GetActiveScreen("MapLevelBriefingScreen");
		Assert.NotNull(briefing);
		Assert.Equal(AdventureMapLoader.GetInstance().GetRawDCLevelData(3).levelName, Find("MapLevelBriefingScreen/LevelName").GetComponent<Text>().text);
		Assert.True(briefing.transform.Find("Objectives").gameObject.activeSelf);
		Assert.False(briefing.transform.Find("Score").gameObject.activeSelf);

		Press("MapLevelBriefingScreen/PlayButton");
		Assert.True(Sdk.Until(() => Application.loadedLevelName == "IngameLoader"));
		Assert.Equal(3, PlayerProfile.GetInstance().SelectedLevel);
	}

	[Fact]
	public void ALockedLevelOpensNoBriefing()
	{
		OpenMap(3);
		Tap("Level4");
		Assert.Null(uGUIScreenManager.GetInstance().GetActiveScreen("MapLevelBriefingScreen"));
		Assert.NotEqual(4, PlayerProfile.GetInstance().SelectedLevel);
	}

	[Fact]
	public void AGatePaidWithGoldOpensTheNextChapter()
	{
		OpenMap(10001);
		PlayerProfile.GetInstance().DebugGiveGold(10);
		Tap("Gate10001");
		Assert.True(Find("NGUI/ChapterGateScreen").GetComponent<UIPanel>().enabled);
		Tap("NGUI/ChapterGateScreen/GoldButton");
		Assert.Equal(2, PlayerProfile.GetInstance().GetGold());
		Assert.True(PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(10001));
		Assert.True(PlayerProfile.GetInstance().IsNodeUnlocked(6));
	}

	[Fact]
	public void AGateIsNotPaidWithoutEnoughGold()
	{
		OpenMap(10001);
		PlayerProfile.GetInstance().DebugGiveGold(7);
		Tap("Gate10001", "NGUI/ChapterGateScreen/GoldButton");
		Assert.Equal(7, PlayerProfile.GetInstance().GetGold());
		Assert.False(PlayerProfile.GetInstance().IsNodeUnlocked(6));
		Assert.True(Find("NGUI/GetGold").GetComponent<UIPanel>().enabled);
	}

	[Fact]
	public void MusicSwitchedOnInTheOptionsStaysOnThroughALevelAndARestart()
	{
		OpenMap(3);
		Assert.NotNull(Find("MapHUD/Options/MusicOn"));
		Press("MapHUD/Options/MusicButton");
		Press("MapHUD/Options/MusicButton");
		Tap("Level3", "MapLevelBriefingScreen/PlayButton");
		Console.WriteLine("EQUIPPED " + string.Join(",", PlayerProfile.GetInstance().GetCurrentlyEquippedPubs()) + " slots " + PlayerProfile.GetInstance().GetNumberOfPubSlots());
		Assert.True(Sdk.Until(() => StartTests.InputAwaited()));
		Assert.True(SoundManager.Instance.IsPlayingBGM());

		NewRun();
		StartTests.PlayFromTheList("3");
		Assert.True(SoundManager.Instance.IsPlayingBGM());
		Assert.True(PlayerProfile.GetInstance().MusicEnabled);
	}

	[Fact]
	public void AHeartComesBackOnItsTimer()
	{
		OpenMap(3);
		Assert.Equal(1800f, PPLSDKConfig.inst.HeartCooldown);
		UserItemController hearts = UserItemHandler.GetInstance().Controller;
		Assert.Equal(5, hearts.Hearts);
		hearts.UseHeart(3);
		EngineHost.Run(2);
		Text count = Find("MapHUD/Status/Hearts/Count").GetComponent<Text>();
		Assert.Equal("2", count.text);
		Assert.InRange(hearts.GetTimeToNextHeartFulfilment().TotalSeconds, 1790, 1800);

		PPLSDKConfig.inst.HeartCooldown = 1;
		System.Threading.Thread.Sleep(1100);
		EngineHost.Run(2);
		PPLSDKConfig.inst.HeartCooldown = 1800;
		Assert.Equal("3", count.text);
		Assert.Equal("FULL", Find("MapHUD/Status/HeartTimer/Time").GetComponent<Text>().text);
	}

	[Fact]
	public void AStructureIsBuiltWithPearlsAndSpedUpWithGold()
	{
		OpenMap(5);
		PlayerProfile.GetInstance().Pearls = 50;
		PlayerProfile.GetInstance().DebugGiveGold(100);
		Tap("SHELL_GARDEN_BuildView", "BuildScreen/BuildButton");
		Assert.Equal(10, PlayerProfile.GetInstance().Pearls);
		Assert.True(PlayerProfile.GetInstance().HasStructureConstructionBegan("SHELL_GARDEN"));
		Assert.InRange(PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds("SHELL_GARDEN"), 290, 300);

		Tap("SHELL_GARDEN_ConstructionView", "BuildSpeedUpScreen/SpeedUpButton");
		Assert.True(PlayerProfile.GetInstance().IsStructureBuilt("SHELL_GARDEN"));
		Assert.True(PlayerProfile.GetInstance().GetGold() < 100);
		Assert.Contains("SHURI_KEN", PlayerProfile.GetInstance().GetListOfPubInInventory());
	}

	[Fact]
	public void AStructureIsNotBuiltWithoutEnoughPearls()
	{
		OpenMap(5);
		PlayerProfile.GetInstance().Pearls = 30;
		Tap("SHELL_GARDEN_BuildView", "BuildScreen/BuildButton");
		Assert.Equal(30, PlayerProfile.GetInstance().Pearls);
		Assert.False(PlayerProfile.GetInstance().HasStructureConstructionBegan("SHELL_GARDEN"));
		Assert.Equal("You need 10 more pearls!", Find("BuildScreen/NotEnough/Missing").GetComponent<Text>().text);
	}

	[Fact]
	public void AMysteryBoxOpensOnceAndGivesItsReward()
	{
		OpenMap(3);
		Press("BOX_1/Collect");
		EngineHost.Run(8);
		Assert.True(PlayerProfile.GetInstance().IsMysteryBoxRedeemed("BOX_1"));
		Assert.Equal(10, PlayerProfile.GetInstance().Pearls);
		Assert.Equal(5, PlayerProfile.GetInstance().GetGold());
		Assert.Equal("10", Find("MapHUD/Status/Pearls").GetComponent<Text>().text);
		Assert.Equal("5", Find("MapHUD/Status/Gold").GetComponent<Text>().text);
		Assert.Null(GameObject.Find("BOX_1/Collect"));
	}

	[Fact]
	public void APetPickedInTheBriefingsSlotIsEquippedForTheLevel()
	{
		OpenMap(3);
		PlayerProfile.GetInstance().AddPUBToInventory("SHURI_KEN");
		Tap("Level3", "MapLevelBriefingScreen/Pets/Slot2", "MapLevelBriefingScreen/PetWindow/View/SHURI_KEN");
		Assert.Equal(new[] { "", "SHURI_KEN" }, PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());
		Assert.True(Find("MapLevelBriefingScreen/Pets/Slot3/lockedView").activeSelf);

		Press("MapLevelBriefingScreen/PetWindow/View/CloseButton");
		EngineHost.Frame();
		Tap("MapLevelBriefingScreen/Pets/Slot1");
		Assert.NotNull(Find("MapLevelBriefingScreen/PetWindow/View"));
	}

	// Two slots bought past the default two: four pets equipped in the briefing's slots all play in the level's HUD.
	[Fact]
	public void APetInTheBriefingsFourthSlotComesIntoTheLevel()
	{
		OpenMap(3);
		PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot = 2;
		string[] pets = { "PUFFER_FISH", "BUBBLE_FISH", "SHURI_KEN", "GEIKO" };
		foreach (string pet in pets) PlayerProfile.GetInstance().AddPUBToInventory(pet);
		Tap("Level3");
		for (int slot = 0; slot < pets.Length; slot++) Tap("MapLevelBriefingScreen/Pets/Slot" + (slot + 1), "MapLevelBriefingScreen/PetWindow/View/" + pets[slot]);
		Tap("MapLevelBriefingScreen/PlayButton");
		Assert.True(Sdk.Until(() => StartTests.InputAwaited()));
		Assert.Equal("GEIKO", DiggyCubesGameScene.Instance.UGuiHUD.GetGachaponView(3).Gachapon.GachaponId);
	}

	// Pearls collected for the main quest are kept with it: after a restart it is still complete, to be claimed.
	[Fact]
	public void AMainQuestsProgressIsKeptAtARestart()
	{
		OpenMap(8);
		Press("BOX_1/Collect");
		EngineHost.Run(8);
		ReopenMap();
		Tap("UI/Menu/QuestsButton");
		Assert.NotNull(Find("QuestScreen/Main/ClaimButton"));
	}

	[Fact]
	public void MainQuestsPaidOutFromTheQuestScreenStayPaidAfterARestart()
	{
		OpenMap(8);
		Tap("UI/Menu/QuestsButton");
		Assert.Equal("COLLECT 10 PEARLS!", Find("QuestScreen/Main/Description").GetComponent<Text>().text);
		Assert.Null(Find("QuestScreen/Main/ClaimButton"));

		Tap("QuestScreen/Main/CloseButton");
		Press("BOX_1/Collect");
		EngineHost.Run(8);
		Tap("UI/Menu/QuestsButton", "QuestScreen/Main/ClaimButton");
		Assert.Equal(30, PlayerProfile.GetInstance().Pearls);
		Assert.Equal("MAIN_QUEST_2", DCQuestManager.GetInstance().CurrentMainQuest.questId);
		Assert.Equal("BUILD THE SHIPWRECK_AREA!", Find("QuestScreen/Main/Description").GetComponent<Text>().text);

		PlayerProfile.GetInstance().DebugGiveGold(100);
		Tap("QuestScreen/Main/CloseButton", "SHIPWRECK_AREA_BuildView", "BuildScreen/BuildButton", "SHIPWRECK_AREA_ConstructionView", "BuildSpeedUpScreen/SpeedUpButton");
		Tap("UI/Menu/QuestsButton", "QuestScreen/Main/ClaimButton");
		Assert.Equal(40, PlayerProfile.GetInstance().Pearls);

		Sdk.Restart();
		Assert.True(Sdk.Init());
		Assert.Equal("MAIN_QUEST_3", DCQuestManager.GetInstance().CurrentMainQuest.questId);
		Assert.Equal(40, PlayerProfile.GetInstance().Pearls);
		Assert.False(DCQuestManager.GetInstance().IsMainQuestComplete());
	}

	[Fact]
	public void AHeartSentByAFriendIsAcceptedFromTheMessages()
	{
		WithServer(server =>
		{
			foreach (string player in new[] { "friend-b", "player-a" })
			{
				Sdk.NewDevice(server.BaseUrl);
				Assert.True(Sdk.Init() && Sdk.Login(player));
			}
			bool? sent = null;
			PPLSDK.RequestCenter.SendToFriend(Request.ItemType.Heart, ok => sent = ok, 0, new[] { "friend-b" });
			Assert.True(Sdk.Until(() => sent == true));

			OpenMap(3, server.BaseUrl, () => Assert.True(Sdk.Login("friend-b;player-a:Alice")));
			UserItemHandler.GetInstance().Controller.UseHeart(1);
			Tap("UI/Menu/MessagesButton");
			Assert.True(Sdk.Until(() => Find("MessagesScreen/Grid/Message(Clone)") != null));
			Assert.Equal("sent you a heart.", Find("MessagesScreen/Grid/Message(Clone)/Text").GetComponent<Text>().text);
			Find("MessagesScreen/CheckAll").GetComponent<Toggle>().isOn = true;
			Press("MessagesScreen/AcceptButton");
			Assert.True(Sdk.Until(() => Find("MessagesScreen/Info").GetComponent<Text>().text == "You don't have any messages."));
			Assert.Equal(5, UserItemHandler.GetInstance().Controller.Hearts);
		});
	}

	[Fact]
	public void AFriendsScoreOnALevelIsShownInItsBriefing()
	{
		WithServer(server =>
		{
			Sdk.NewDevice(server.BaseUrl);
			Assert.True(Sdk.Init() && Sdk.Login("player-a:Ann"));
			PPLSDK.PlayerProgressStore.SetLevelScore(3, 700);
			Assert.True(Sdk.Until(() => server.Users.Values.Single(u => u.SocialId == "player-a").LevelScores.ContainsKey(3)));

			OpenMap(3, server.BaseUrl, () => Assert.True(Sdk.Login("friend-b:Bea;player-a:Ann")));
			Tap("Level3");
			Assert.True(Sdk.Until(() => Find("MapLevelBriefingScreen/Friends/Grid/Friend(Clone)") != null));
			Assert.Equal("Ann", Find("MapLevelBriefingScreen/Friends/Grid/Friend(Clone)/Name").GetComponent<Text>().text);
			Assert.Equal("700", Find("MapLevelBriefingScreen/Friends/Grid/Friend(Clone)/Score").GetComponent<Text>().text);
		});
	}

	[Fact]
	public void ABuiltStructuresPearlsAreCollectedThenWaitForItsCooldownThroughARestart()
	{
		OpenMap(5, Sdk.ClosedServer, () => {
			PlayerProfile.GetInstance().SetStructureBuildStatus("SHELL_GARDEN", true);
			PlayerProfile.GetInstance().SetStructureBuildStatus("SHELL_GARDEN", DateTime.Now);
		});
		Assert.Null(Find("SHELL_GARDEN_BuildView"));
		Assert.Equal("COLLECT!", Find("SHELL_GARDEN_CollectView/Timer").GetComponent<Text>().text);
		Tap("SHELL_GARDEN_CollectView/Select");
		Transform picker = Find("SHELL_GARDEN_CollectView").transform.parent.parent.Find("Resources/View");
		Assert.True(picker.gameObject.activeSelf);
		picker.Find("Pearl").GetComponent<Button>().onClick.Invoke();
		picker.Find("Close").GetComponent<Button>().onClick.Invoke();
		Assert.False(picker.gameObject.activeSelf);
		Tap("SHELL_GARDEN_CollectView");
		Assert.Equal(10, PlayerProfile.GetInstance().Pearls);
		Assert.Equal("10", Find("MapHUD/Status/Pearls").GetComponent<Text>().text);
		Assert.NotEqual("COLLECT!", Find("SHELL_GARDEN_CollectView/Timer").GetComponent<Text>().text);
		Tap("SHELL_GARDEN_CollectView");
		Assert.Equal(10, PlayerProfile.GetInstance().Pearls);

		ReopenMap();
		Assert.Equal(10, PlayerProfile.GetInstance().Pearls);
		Assert.NotEqual("COLLECT!", Find("SHELL_GARDEN_CollectView/Timer").GetComponent<Text>().text);
	}

	[Fact]
	public void AllHeartsAreRefilledWithGold()
	{
		OpenMap(3);
		PlayerProfile.GetInstance().DebugGiveGold(20);
		UserItemHandler.GetInstance().Controller.UseHeart(3);
		Tap("MapHUD/Status/GetHeartsButton", "GetMoreHearts/RefillButton");
		Assert.Equal(3, UserItemHandler.GetInstance().Controller.Hearts);
		Assert.Equal(4, PlayerProfile.GetInstance().GetGold());
		Assert.Equal("3", Find("MapHUD/Status/Hearts/Count").GetComponent<Text>().text);
	}

	[Fact]
	public void ALogInFromTheOptionsReachesTheServerAndIsKeptForTheNextRun()
	{
		WithServer(server =>
		{
			OpenMap(3, server.BaseUrl);
			Environment.SetEnvironmentVariable("FACEBOOK_USER", "player-a:Ann");
			Tap("MapHUD/Options/FacebookButton", "FBLoginLogoutScreen/LoginButton");
			Assert.True(Sdk.Until(() => PPLSDK.IsLoggedIn && Find("UI/MapHUD") != null));
			Assert.Equal(PPLSDK.AccountId, server.Users.Values.Single(u => u.SocialId == "player-a").AccountId);

			Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
			ReopenMap();
			Assert.True(PPLSDK.IsLoggedInWithValidSession);

			GameObject map = Find("AdventureMap");
			Press("MapHUD/Options/FacebookButton");
			Assert.False(PPLSDK.IsLoggedIn);
			Assert.True(Sdk.Until(() => map == null));
			Assert.False(PPLSDK.IsLoggedIn);
		});
	}

	[Fact]
	public void TheMapAsksForARatingEveryFifthLevelFromTheTenth()
	{
		OpenMap(10);
		Tap("RateGameScreen/RateButton", "RateGameScreen/CloseButton");
		Assert.NotNull(Find("UI/MapHUD"));
	}
	[Fact]
	public void AfterTheGateTheChapterSelectScreenGoesToChapterTwoAndItsLevelSix()
	{
		OpenMap(10001);
		PlayerProfile.GetInstance().DebugGiveGold(10);
		Tap("Gate10001", "NGUI/ChapterGateScreen/GoldButton");
		Tap("UI/Menu/ChapterButton", "UI/ChapterSelectScreen/Chapter2/Normal", "UI/ChapterSelectScreen/ConfirmButton");
		Assert.True(Sdk.Until(() => Find("Level6") != null));
		EngineHost.Run(8);
		Assert.Null(Find("Level5"));
		Assert.Equal("Chapter 2", Find("MapHUD/Chapter").GetComponent<Text>().text);
		Tap("Level6");
		Assert.NotNull(uGUIScreenManager.GetInstance().GetActiveScreen("MapLevelBriefingScreen"));
	}

	[Fact]
	public void WithTheGateReachedTheChaptersLastLevelIsTheFurthestAndTheShipwreckStaysLocked()
	{
		OpenMap(10001);
		Assert.Equal(5, PlayerProfile.GetInstance().GetLastUnlockedLevel());
		Assert.Null(Find("SHIPWRECK_AREA_BuildView"));
	}

	[Fact]
	public void TheMapStillPansAfterTheGateScreenCloses()
	{
		OpenMap(10001);
		DCMapCameraPan pan = Find("MapCamera").GetComponent<DCMapCameraPan>();
		Tap("Gate10001");
		Assert.False(pan.enabled);
		Tap("NGUI/ChapterGateScreen/CloseButton");
		Assert.True(pan.enabled);
		Assert.False(Find("NGUI/ChapterGateScreen").GetComponent<UIPanel>().enabled);
	}

	[Fact]
	public void TheOptionsMenuOpensOnOnePressOnceTheTutorialShownAtTheMapsLoadIsClosed()
	{
		OpenMap(3, tutorialsLeft: new[] { "TreasureUnlocked" });
		Assert.True(TutorialSystem.Instance.IsInTutorial);
		Input.SetTouch(0, Vector2.zero, TouchPhase.Began);
		EngineHost.Frame();
		Input.SetTouch(0, Vector2.zero, TouchPhase.Ended);
		EngineHost.Frame();
		Assert.False(TutorialSystem.Instance.IsInTutorial);
		Tap("MapHUD/Options/MenuButton");
		Assert.NotNull(Find("MapHUD/Options/Menu/MessagesButton"));
	}

	[Fact]
	public void TheCheatsWindowFromTheOptionsMenuAddsAndSubtractsGoldAndLevels()
	{
		Debug.isDebugBuild = true;
		try
		{
			OpenMap(3);
			PlayerProfile.GetInstance().DebugGiveGold(30);
			Tap("MapHUD/Options/MenuButton", "MapHUD/Options/Menu/CheatButton", "UI/CheatsWindow/GoldAdd", "UI/CheatsWindow/GoldAdd", "UI/CheatsWindow/GoldSubtract");
			Assert.Equal(130, PlayerProfile.GetInstance().GetGold());
			Tap("UI/CheatsWindow/LevelAdd", "UI/CheatsWindow/LevelAdd", "UI/CheatsWindow/LevelSubtract");
			Assert.Equal(4, PlayerProfile.GetInstance().GetLastUnlockedLevel());
			Tap("UI/CheatsWindow/CloseButton");
			Assert.Equal("130", Find("MapHUD/Status/Gold").GetComponent<Text>().text);
			Assert.True(UnityEngine.Object.FindObjectsOfType<MapCube>().First(m => m.LevelNumber == 4).IsUnlocked);
		}
		finally
		{
			Debug.isDebugBuild = false;
		}
	}
}
