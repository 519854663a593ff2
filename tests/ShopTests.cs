using System;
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

	[Fact]
	public void AGoldPackBoughtEndsUnpaidWithNoGoldGiven()
	{
		MapTests.OpenMap(3);
		MapTests.Tap("MapHUD/Status/GetGoldButton", "GetGold/Gold/Pack1");
		Assert.Equal(0, PlayerProfile.GetInstance().GetGold());
	}

	[Fact]
	public void GoldIsSpentOnAnEggThatHatchesAPetIntoTheInventory()
	{
		MapTests.WithServer(server =>
		{
			server.StartingGold = 25;
			MapTests.OpenMap(3, server.BaseUrl, () => Assert.True(Sdk.Login("player-a")));
			Assert.True(Sdk.Until(() => PlayerProfile.GetInstance().GetGold() == 25));
			MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/CommonButton", "NGUI/ShopScreenConfirm/ConfirmButton");
			Assert.True(Sdk.Until(() => Application.loadedLevelName == "EggHatching"));
			Assert.Equal(15, PlayerProfile.GetInstance().GetGold());
			string pet = EggHatchingScreenCommunicator.GetInstance().GachaponId;

			MapTests.Tap("Hatching/BeforeTap");
			EngineHost.Run(2);
			Assert.Equal(DCGachaponDataManager.GetInstance().GetGachaponData(pet).displayName, MapTests.Find("Hatching/FishAppear/Name").GetComponent<UILabel>().text);
			Assert.Contains(pet, PlayerProfile.GetInstance().GetListOfPubInInventory());
			MapTests.Tap("Hatching/FishAppear/BackButton");
			Assert.Equal("AdventureMap_BC2", Application.loadedLevelName);
		});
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
		MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/CloseButton");
		Assert.False(MapTests.Find("NGUI/ShopScreen").GetComponent<UIPanel>().enabled);

		MapTests.Tap("UI/Menu/ShopButton", "NGUI/ShopScreen/GoldButton");
		Assert.False(MapTests.Find("NGUI/ShopScreen").GetComponent<UIPanel>().enabled);
		Assert.True(MapTests.Find("NGUI/GetGold").GetComponent<UIPanel>().enabled);
	}
}
