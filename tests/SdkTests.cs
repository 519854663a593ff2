using System;
using System.Linq;
using GameServer;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class SdkTests : IDisposable
{
	readonly Server server = new Server(0);

	public SdkTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Stop();
		EngineHost.Reset();
	}

	[Fact]
	public void ProgressIsSavedAndReadBackOnTheNextRunWithoutAServer()
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Assert.True(Sdk.Init());
		Assert.False(PPLSDK.IsLoggedIn);
		PPLSDK.PlayerProgressStore.UnlockLevel(5);
		PPLSDK.PlayerProgressStore.SetLevelScore(5, 1200);
		PPLSDK.GoldStore.GiveGold(7);

		Sdk.Restart();
		Assert.True(Sdk.Init());
		Assert.Equal(1200, PPLSDK.PlayerProgressStore.GetPlayerProgress().AllLevelsData[5].Score);
		Assert.Equal(7, PPLSDK.GoldStore.GetGoldLeft());
	}

	[Fact]
	public void LoginWithoutAServerFailsAndKeepsTheDeviceData()
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Assert.True(Sdk.Init());
		PPLSDK.GoldStore.GiveGold(4);
		Assert.False(Sdk.Login("player-1"));
		Assert.False(PPLSDK.IsLoggedIn);
		Assert.Equal(4, PPLSDK.GoldStore.GetGoldLeft());
	}

	[Fact]
	public void GoldSpentIsSyncedToTheServer()
	{
		Sdk.NewDevice(server.BaseUrl);
		server.StartingGold = 40;
		Assert.True(Sdk.Init());
		Assert.True(Sdk.Login("player-1"));
		User user = server.Users.Values.Single(u => u.SocialId == "player-1");
		Assert.True(Sdk.Until(() => PPLSDK.GoldStore.GetGoldLeft() == 40));

		Assert.True(PPLSDK.GoldStore.SpendGold(12));
		PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(12, "movesPlus5");
		Assert.Equal(28, PPLSDK.GoldStore.GetGoldLeft());
		Assert.True(Sdk.Until(() => user.Gold == 28));
		Assert.False(PPLSDK.GoldStore.SpendGold(29));
	}

	[Fact]
	public void RewardIsRedeemedOnceRefusedWithinItsCooldownAndItsGoldGiven()
	{
		Sdk.NewDevice(server.BaseUrl);
		Assert.True(Sdk.Init());
		Assert.True(Sdk.Login("player-1"));
		RewardManager rewards = PPLSDK.GoldStore.RewardManager;

		Assert.Equal(1, rewards.RedeemReward("videoAdGold"));
		Assert.Equal(0, rewards.RedeemReward("videoAdGold"));
		Assert.False(rewards.IsRewardAvailable("videoAdGold"));
		Assert.Equal(10, rewards.RedeemReward("facebookLoginGold"));
		Assert.Equal(0, rewards.RedeemReward("facebookLoginGold"));
		Assert.Equal(1, rewards.RedeemReward("levelCompleteGold", 3));
		Assert.Equal(0, rewards.RedeemReward("levelCompleteGold", 3));
		Assert.Equal(1, rewards.RedeemReward("levelCompleteGold", 4));
		User user = server.Users.Values.Single(u => u.SocialId == "player-1");
		Assert.True(Sdk.Until(() => user.Rewards.Count == 4));
		Assert.Equal(13, PPLSDK.GoldStore.GetGoldLeft());
	}

	[Fact]
	public void ModuleKeepsItsTransactionWhileTheServerIsAwayAndSendsItWhenBack()
	{
		Sdk.NewDevice(server.BaseUrl);
		TestModule module = new TestModule();
		PPLSDK.AddCustomModule(module);
		Assert.True(Sdk.Init());
		Assert.True(Sdk.Login("player-1"));
		User user = server.Users.Values.Single(u => u.SocialId == "player-1");

		Sdk.Route(Sdk.ClosedServer);
		module.AddGift("heart");
		Sdk.Until(() => false, 200);
		Assert.Equal(0, user.GiftCount("heart", 1));
		Assert.NotNull(module.LoadGift("heart"));

		Sdk.Route(server.BaseUrl);
		module.AddGift("moves");
		Assert.True(Sdk.Until(() => user.GiftCount("moves", 1) == 1));
		Sdk.Until(() => false, 300);
		Assert.Equal(new[] { "heart", "moves" }, user.Gifts.Select(g => g.GiftType));
		Assert.Equal(1, user.GiftCount("heart", 1));
		Assert.Equal(1, user.GiftCount("moves", 1));
	}

	[Fact]
	public void DeviceProgressMergesIntoTheAccountKeepingTheFurthest()
	{
		Sdk.NewDevice(server.BaseUrl);
		Assert.True(Sdk.Init());
		Assert.True(Sdk.Login("player-1"));
		PPLSDK.PlayerProgressStore.SetLevelScore(3, 200);
		PPLSDK.PlayerProgressStore.SetLevelScore(7, 900);
		User user = server.Users.Values.Single(u => u.SocialId == "player-1");
		Assert.True(Sdk.Until(() => user.LevelScores.ContainsKey(7)));

		Sdk.NewDevice(server.BaseUrl);
		Assert.True(Sdk.Init());
		PPLSDK.PlayerProgressStore.SetLevelScore(3, 500);
		Assert.True(Sdk.Login("player-1"));
		PlayerProgress progress = PPLSDK.PlayerProgressStore.GetPlayerProgress();
		Assert.Equal(500, progress.AllLevelsData[3].Score);
		Assert.Equal(900, progress.AllLevelsData[7].Score);
		Assert.True(Sdk.Until(() => user.LevelScores[3] == 500));
		Assert.True(Sdk.Login("player-1") && Sdk.Login("player-1"));
	}

	[Fact]
	public void AskedMapPiecesGoBackForTheLevelEachFriendAskedFor()
	{
		foreach (var ask in new[] { Tuple.Create("friend-b", 10001), Tuple.Create("friend-c", 20001) })
		{
			Sdk.NewDevice(server.BaseUrl);
			Assert.True(Sdk.Init() && Sdk.Login(ask.Item1 + ";player-a:Alice"));
			bool? asked = null;
			PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MapPiece, ok => asked = ok, ask.Item2);
			Assert.True(Sdk.Until(() => asked.HasValue) && asked == true);
		}
		Sdk.NewDevice(server.BaseUrl);
		Assert.True(Sdk.Init() && Sdk.Login("player-a;friend-b:Bea;friend-c:Cy"));
		System.Collections.Generic.List<Request> asks = null;
		PPLSDK.RequestCenter.GetMessage(r => asks = r);
		Assert.True(Sdk.Until(() => asks != null));
		bool? accepted = null;
		PPLSDK.RequestCenter.AcceptAskRequest(asks, ok => accepted = ok);
		Assert.True(Sdk.Until(() => accepted.HasValue) && accepted == true);
		Assert.Equal(10001, (int)server.Users.Values.Single(u => u.SocialId == "friend-b").Inbox.Single()["levelId"]);
		Assert.Equal(20001, (int)server.Users.Values.Single(u => u.SocialId == "friend-c").Inbox.Single()["levelId"]);
	}

	[Fact]
	public void StorePaidPurchaseWaitsForTheServerToVerifyIt()
	{
		Sdk.NewDevice(server.BaseUrl);
		server.ProductGold["com.diggycubes.gold10"] = 10;
		MapTests.OpenMap(3, server.BaseUrl, () => Assert.True(Sdk.Login("player-1")));
		User user = server.Users.Values.Single(u => u.SocialId == "player-1");
		SoomlaStore.ApproveNextPurchaseForTest("order-1", "token-1");
		MapTests.Tap("MapHUD/Status/GetGoldButton", "GetGold/Gold/Pack1");
		Assert.True(Sdk.Until(() => user.Purchases.Count == 1));
		Assert.False(user.Purchases[0].Verified);
		Assert.True(Sdk.Until(() => PlayerProfile.GetInstance().GetGold() == 0));

		server.VerifyPurchases = true;
		MapTests.ReopenMap(() => Assert.True(Sdk.Login("player-1")));
		Assert.True(Sdk.Until(() => PlayerProfile.GetInstance().GetGold() == 10));
		Assert.True(user.Purchases.Last().Verified);
	}
}
