using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop as the map reaches it: gold packs from the HUD's gold button, eggs bought with gold and hatched.
public class ShopTests : IDisposable
{
	public void Dispose()
	{
		EngineHost.Reset();
	}

	// The map of a player past level 2 with the map tutorial done, signed in by signIn if given.
	static void OpenMap(string server = Sdk.ClosedServer, Action signIn = null)
	{
		MapTests.OpenMap(3, server, () =>
		{
			PlayerProfile.GetInstance().SetMapTutorialComplete(true);
			if (signIn != null) signIn();
		});
	}

	// A common egg bought from the map's shop and hatched: the pet it gave, shown.
	static string HatchACommonEgg()
	{
		MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/CommonButton", "NGUI/ShopScreenConfirm/ConfirmButton");
		Assert.True(Sdk.Until(() => Application.loadedLevelName == "EggHatching"));
		MapTests.Tap("Hatching/BeforeTap");
		EngineHost.Run(2);
		return EggHatchingScreenCommunicator.GetInstance().GachaponId;
	}

	[Fact]
	public void AnEggBoughtWithGoldHatchesAPetStillOwnedAfterARestart()
	{
		MapTests.WithServer(server =>
		{
			server.StartingGold = 25;
			OpenMap(server.BaseUrl, () => Assert.True(Sdk.Login("player-a")));
			Assert.True(Sdk.Until(() => PlayerProfile.GetInstance().GetGold() == 25));
			string pet = HatchACommonEgg();
			Assert.Equal(15, PlayerProfile.GetInstance().GetGold());
			Assert.Equal(DCGachaponDataManager.GetInstance().GetGachaponData(pet).displayName, MapTests.Find("Hatching/FishAppear/Name").GetComponent<UILabel>().text);
			MapTests.Tap("Hatching/FishAppear/BackButton");
			Assert.Equal("AdventureMap_BC2", Application.loadedLevelName);

			Sdk.Restart();
			Assert.True(Sdk.Init() && Sdk.Login("player-a"));
			Assert.Contains(pet, PlayerProfile.GetInstance().GetListOfPubInInventory());
			Assert.Equal(15, PlayerProfile.GetInstance().GetGold());
		});
	}

	[Fact]
	public void APetDrawnAgainLevelsUpToItsMaxLevel()
	{
		MapTests.WithServer(server =>
		{
			server.StartingGold = 30;
			server.GachaponCatalog.RemoveAll(kind => kind.Id != "SHURI_KEN");
			OpenMap(server.BaseUrl, () => Assert.True(Sdk.Login("player-a")));
			Assert.True(Sdk.Until(() => PlayerProfile.GetInstance().GetGold() == 30));
			Assert.Equal("SHURI_KEN", HatchACommonEgg());
			for (int level = 2; level <= 3; level++)
			{
				MapTests.Tap("Hatching/FishAppear/BackButton");
				Assert.True(Sdk.Until(() => MapTests.Find("UI/Menu/ShopButton") != null));
				Assert.Equal("SHURI_KEN", HatchACommonEgg());
				Assert.Equal(level, PlayerProfile.GetInstance().GetGachaponLevel("SHURI_KEN"));
				Assert.True(MapTests.Find("Hatching/FishAppear/LevelUpFish").activeSelf);
				Assert.Equal("Level " + level, MapTests.Find("Hatching/FishAppear/LevelUpFish/NewLevel").GetComponent<UILabel>().text);
			}
			Assert.NotNull(MapTests.Find("Hatching/FishAppear/Pet/SHURI_KEN_MAX(Clone)"));
		});
	}

	[Fact]
	public void MaxManaBoughtInTheBubblepediaTakesItsPriceFromTheServersGold()
	{
		MapTests.WithServer(server =>
		{
			server.StartingGold = 40;
			Sdk.NewDevice(server.BaseUrl);
			Assert.True(Sdk.Init() && Sdk.Login("player-a"));
			Assert.True(Sdk.Until(() => PlayerProfile.GetInstance().GetGold() == 40));
			PlayerProfile.GetInstance().AddPUBToInventory("RAINBOW_FISH");
			EngineHost.LoadScene("Bubblepedia");
			EngineHost.Run(3);
			MapTests.Tap("Pets/RAINBOW_FISH", "Inventory/Warning", "GetGold/Items/Mana");
			Assert.True(Sdk.Until(() => server.Users.Values.Single(u => u.SocialId == "player-a").Gold == 38));

			Sdk.Restart();
			Assert.True(Sdk.Init() && Sdk.Login("player-a"));
			Assert.Equal(38, PlayerProfile.GetInstance().GetGold());
		});
	}

	[Fact]
	public void AnEggWhoseDrawIsRefusedGivesItsGoldBack()
	{
		OpenMap();
		PlayerProfile.GetInstance().DebugGiveGold(25);
		MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/CommonButton", "NGUI/ShopScreenConfirm/ConfirmButton");
		Assert.True(MapTests.Find("NGUI/GachaponPurchaseFailedPopUp").GetComponent<UIPanel>().enabled);
		Assert.Equal(25, PlayerProfile.GetInstance().GetGold());
		Assert.Equal("AdventureMap_BC2", Application.loadedLevelName);
	}

	[Fact]
	public void AnEggIsNotSoldWithoutEnoughGold()
	{
		MapTests.OpenMap(3);
		PlayerProfile.GetInstance().DebugGiveGold(5);
		MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/CommonButton");
		Assert.True(MapTests.Find("NGUI/GetGold").GetComponent<UIPanel>().enabled);
		Assert.False(MapTests.Find("NGUI/ShopScreenConfirm").GetComponent<UIPanel>().enabled);
		Assert.Equal(5, PlayerProfile.GetInstance().GetGold());
	}

	[Fact]
	public void ANewPlayerClosesTheShopAndGoesFromItToTheGoldPacks()
	{
		MapTests.OpenMap(3);
		MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/GoldButton");
		Assert.False(MapTests.Find("NGUI/ShopScreen").GetComponent<UIPanel>().enabled);
		Assert.True(MapTests.Find("NGUI/GetGold").GetComponent<UIPanel>().enabled);

		MapTests.Tap("NGUI/GetGold/CloseButton", "UI/Menu/ShopButton", "NGUI/ShopScreen/HelperListButton", "NGUI/ShopScreenList/CloseButton");
		Assert.False(MapTests.Find("NGUI/ShopScreenList").GetComponent<UIPanel>().enabled);
		Assert.True(MapTests.Find("NGUI/ShopScreen").GetComponent<UIPanel>().enabled);
		MapTests.Tap("NGUI/ShopScreen/HelperListButton");
		Assert.True(MapTests.Find("NGUI/ShopScreenList").GetComponent<UIPanel>().enabled);

		MapTests.Tap("NGUI/ShopScreenList/CloseButton", "NGUI/ShopScreen/CloseButton");
		Assert.False(MapTests.Find("NGUI/ShopScreen").GetComponent<UIPanel>().enabled);
	}
}
