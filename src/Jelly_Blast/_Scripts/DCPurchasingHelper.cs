/*
 * Wraps every gold purchase in the game: each public Buy method passes a price to SpendGold, which
 * asks the gold store to deduct it and calls the given callback synchronously with the result. On
 * success most methods report the purchase to the gold sync controller under a purchase-specific
 * name, invoke the caller's callback with true, and then log a gold-loss analytics event; on
 * failure they only pass false. The analytics balance is the current gold plus the amount spent,
 * so a 5-gold spend that leaves 20 logs 25.
 */
using System;

/// <summary>
/// Helper for purchasing of various ingame things
/// </summary>
public class DCPurchasingHelper
{
	public DCPurchasingHelper ()
	{}

	/// <summary>
	/// Runs the callback inside this call, so each Buy method finishes its reporting before
	/// returning; a refused spend only yields false.
	/// </summary>
	private static void SpendGold(int amount, Action<bool> callback)
	{
		if(PPLSDK.GoldStore.SpendGold(amount))
		{
			// Success
			callback(true);
		}
		else
		{
			callback(false);
		}
	}

	/// <summary>
	/// The price and the number of hearts are independent arguments; only heartCount is reported to
	/// the sync controller, while goldAmount goes to analytics under the heartFill label.
	/// </summary>
	public static void BuyHeart(int goldAmount, int heartCount, Action<bool> callback) 
	{
		SpendGold(goldAmount, success =>
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportBuyHearts(heartCount);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(goldAmount, "heartFill", PlayerProfile.GetInstance().GetGold() + goldAmount);
				}
				else
				{
					callback(false);
				}
			}
		);
	}

	/// <summary>
	/// Reports the unlock by level id and logs analytics under unlock_ followed by that id, for
	/// example unlock_12.
	/// </summary>
	public static void BuyChapterUnlocking(int levelId, int amount, Action<bool> callback)
	{
		SpendGold (amount, success => 
				{
					if (success)
					{
						PPLSDK.GoldStore.GoldSyncController.reportUnlockChapter(levelId);

						callback(true);

						AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, "unlock_" + levelId, PlayerProfile.GetInstance().GetGold() + amount);
					}
					else 
					{
						callback(false);
					}
				}
		);
	}

	/// <summary>
	/// Fixed price of 5 gold; the single-element name array feeds both the booster report and the
	/// analytics label.
	/// </summary>
	public static void BuyManaFill(Action<bool> callback)
	{
		string[] boosterName = new string[]{ "manaFill" };

		SpendGold (5, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(5, boosterName[0], PlayerProfile.GetInstance().GetGold() + 5);
				}
				else 
				{
					callback(false);
				}
			}
		);
	}

	public static void BuyAdditionalMoves(int amount, Action<bool> callback)
	{
		string[] boosterName = new string[]{ "movesPlus5" };
		SpendGold (amount, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, boosterName[0], PlayerProfile.GetInstance().GetGold() + amount);
				}
				else 
				{
					callback(false);
				}
			}
		);
	}

	/// <summary>
	/// The booster name is built from the slot number, so slot 3 is reported and logged as
	/// pubSlot_3; BuyMoreManaWhichIProbablyWontFillToMax follows the same pattern with manaSlot_.
	/// </summary>
	public static void BuyExtraPUBSlotEvenIfICantUseThemAll(int amount, int slotNumber, Action<bool> callback)
	{
		SpendGold (amount, success => 
			{
				if (success)
				{
					string[] boosterName = new string[]{ "pubSlot_" + slotNumber };
					PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, boosterName[0], PlayerProfile.GetInstance().GetGold() + amount);
				}
				else 
				{
					callback(false);
				}
			}
		);
	}

	public static void BuyMoreManaWhichIProbablyWontFillToMax(int amount, int manaNumber, Action<bool> callback)
	{
		SpendGold (amount, success => 
			{
				if (success)
				{
					string[] boosterName = new string[]{ "manaSlot_" + manaNumber };
					PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, boosterName[0], PlayerProfile.GetInstance().GetGold() + amount);
				}
				else 
				{
					callback(false);
				}
			}
		);
	}

	/// <summary>
	/// Fixed price of 25 gold; on success the configured max-heart booster is both reported to the
	/// sync controller and added to the player's permanent boosters before the callback runs.
	/// </summary>
	public static void BuyBoostHeartMaxForMoreLovin(Action<bool> callback)
	{
		int amount = 25;
		SpendGold (amount, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportBuyPermanentBooster(PPLSDKConfig.inst.PlusMaxHeartBoosterName);

					PPLSDK.PlayerProgressStore.AddPermanentBooster(PPLSDKConfig.inst.PlusMaxHeartBoosterName);
						
					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, PPLSDKConfig.inst.PlusMaxHeartBoosterName, PlayerProfile.GetInstance().GetGold() + amount);
				}
				else 
				{
					callback(false);
				}
			}
		);
	}

	/// <summary>
	/// Reports by amount rather than by booster, under the pub name plus _SPEEDUP, so a pubName of
	/// bar yields bar_SPEEDUP; BuyConstructionSpeedUp builds its id the same way from the structure
	/// name.
	/// </summary>
	public static void BuyUpgradeSpeedup(int amount, string pubName, Action<bool> callback) {
		string purchaseId = pubName + "_SPEEDUP";
		SpendGold (amount, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, purchaseId);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, purchaseId, PlayerProfile.GetInstance().GetGold() + amount);
				}
				else
				{
					callback(false);
				}
			}
		);
	}

	public static void BuyConstructionSpeedUp(int amount, string structureName, Action<bool> callback)
	{
		string purchaseId = structureName + "_SPEEDUP";
		SpendGold (amount, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, purchaseId);
					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, purchaseId, PlayerProfile.GetInstance().GetGold() + amount);
				}
				else
				{
					callback(false);
				}
			}
		);
	}

	/// <summary>
	/// Uses the structure name itself as the purchase id, with no suffix.
	/// </summary>
	public static void BuyStructureConstruction(int amount, string structureName, Action<bool> callback)
	{
		SpendGold (amount, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, structureName);
					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, structureName, PlayerProfile.GetInstance().GetGold() + amount);
				}
				else
				{
					callback(false);
				}
			}
		);
	}

	/// <summary>
	/// Price comes from GameConstants by egg type; unlike the other purchases nothing is reported
	/// to the sync controller, and analytics is logged before the callback rather than after.
	/// </summary>
	public static void BuyGachapon(bool isSuperEgg, Action<bool> callback)
	{
		int amount = isSuperEgg ? GameConstants.COST_SUPER_EGG : GameConstants.COST_COMMON_EGG;
		SpendGold (amount, success =>
			{
				if (success)
				{
					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, isSuperEgg ? "superEgg" : "commonEgg", PlayerProfile.GetInstance().GetGold() + amount);
				}
				callback(success);
			}
		);
	}

	public static void BuyPubUpgrade(int amount, string pubUpgradeName, Action<bool> callback)
	{
		SpendGold (amount, success => 
			{
				if (success)
				{
					PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, pubUpgradeName);

					callback(true);

					AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, pubUpgradeName, PlayerProfile.GetInstance().GetGold() + amount);
				}
				else
				{
					callback(false);
				}
			}
		);
	}
}
