using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The bubblepedia scene as the program reaches it: a fresh device, the SDK started, then "Bubblepedia" loaded.
public class BubblepediaTests : IDisposable
{
	public void Dispose()
	{
		EngineHost.Reset();
	}

	// A new run whose player owns the pet at level 1 with the given pearls and max mana, in the bubblepedia.
	static void OpenBubblepedia(int pearls, string pet = "SHURI_KEN", int maxMana = 10)
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Assert.True(Sdk.Init());
		PlayerProfile.GetInstance().AddPUBToInventory(pet);
		PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana = maxMana;
		PlayerProfile.GetInstance().Pearls = pearls;
		EngineHost.LoadScene("Bubblepedia");
		EngineHost.Run(3);
		GameObject.Find("Pets/" + pet).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void APetIsUpgradedWithPearls()
	{
		OpenBubblepedia(60);
		Assert.Equal("50", GameObject.Find("Inventory/UpgradeButton/Price").GetComponent<Text>().text);
		GameObject.Find("Inventory/UpgradeButton").GetComponent<Button>().onClick.Invoke();
		EngineHost.Run(1);
		Assert.Equal(10, PlayerProfile.GetInstance().Pearls);
		Assert.False(PlayerProfile.GetInstance().IsPubAvailable("SHURI_KEN"));
		Assert.InRange(PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds("SHURI_KEN"), 55, 60);
		Assert.NotNull(GameObject.Find("Inventory/SpeedUpButton"));
	}

	[Fact]
	public void APetIsNotUpgradedWithoutEnoughPearls()
	{
		OpenBubblepedia(30);
		GameObject.Find("Inventory/UpgradeButton").GetComponent<Button>().onClick.Invoke();
		EngineHost.Run(1);
		Assert.Equal(30, PlayerProfile.GetInstance().Pearls);
		Assert.True(PlayerProfile.GetInstance().IsPubAvailable("SHURI_KEN"));
		Assert.Equal("20", GameObject.Find("NotEnoughPearls/Missing").GetComponent<Text>().text);
	}

	[Fact]
	public void AnUpgradedPetEvolvesToItsNextLevelKeptAfterARestart()
	{
		OpenBubblepedia(60);
		PlayerProfile.GetInstance().DebugGiveGold(100);
		foreach (string button in new[] { "Inventory/UpgradeButton", "Inventory/SpeedUpButton", "Inventory/EvolveButton" })
		{
			GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
			EngineHost.Run(1);
		}
		Assert.True(Sdk.Until(() => Application.loadedLevelName == "EvolutionScreen"));
		Assert.Equal(2, PlayerProfile.GetInstance().GetGachaponLevel("SHURI_KEN"));
		EngineHost.Run(5);
		Assert.Equal(DCGachaponDataManager.GetInstance().GetGachaponData("SHURI_KEN").displayName + "\nLEVEL 2!", GameObject.Find("Evolution/LevelUp").GetComponent<Text>().text);
		GameObject.Find("Evolution/BackButton").GetComponent<Button>().onClick.Invoke();
		Assert.True(Sdk.Until(() => Application.loadedLevelName == "Bubblepedia"));

		Sdk.Restart();
		Assert.True(Sdk.Init());
		Assert.Equal(2, PlayerProfile.GetInstance().GetGachaponLevel("SHURI_KEN"));
		Assert.True(PlayerProfile.GetInstance().IsPubAvailable("SHURI_KEN"));
	}

	[Fact]
	public void MaxManaIsBoughtFromTheWarningOrTheGoldPacksOfferedWithoutGold()
	{
		OpenBubblepedia(0, "RAINBOW_FISH", 4);
		Assert.Equal("YOU NEED 2 MORE BUBBLES TO UPGRADE.", GameObject.Find("Inventory/Warning/Text").GetComponent<Text>().text);
		PlayerProfile.GetInstance().DebugGiveGold(2);
		MapTests.Tap("Inventory/Warning");
		Assert.Equal("2", GameObject.Find("GetGold/Items/Mana/Price").GetComponent<Text>().text);
		MapTests.Tap("GetGold/Items/Mana");
		Assert.Equal(5, PlayerProfile.GetInstance().GetMaxMana());
		Assert.Equal(0, PlayerProfile.GetInstance().GetGold());
		Assert.Equal("YOU NEED 1 MORE BUBBLE TO UPGRADE.", GameObject.Find("Inventory/Warning/Text").GetComponent<Text>().text);
		Assert.Equal("40", GameObject.Find("GetGold/Items/Mana/Price").GetComponent<Text>().text);

		MapTests.Tap("GetGold/Items/Mana");
		Assert.Equal(5, PlayerProfile.GetInstance().GetMaxMana());
		Assert.NotNull(GameObject.Find("GetGold/Gold/Pack1"));
		Assert.Null(GameObject.Find("GetGold/Items"));
	}
}
