using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// product names and prices of the gold packs on sale (GoldStore.StoreAssets)
/// </summary>
public class StoreAssetsData
{
	private static StoreAssetsData instance;

	public static StoreAssetsData GetInstance()
	{
		if (instance == null)
		{
			instance = new StoreAssetsData();
		}
		return instance;
	}

	public Dictionary<string, string> GetProductIdAndName()
	{
		Dictionary<string, string> productIdAndName = new Dictionary<string, string>();
		foreach (VirtualCurrencyPack pack in getCurrencyPacks())
		{
			PurchaseWithMarket purchase = pack.PurchaseType as PurchaseWithMarket;
			if (purchase != null)
			{
				productIdAndName[purchase.MarketItem.ProductId] = pack.Name;
			}
		}
		return productIdAndName;
	}

	public Dictionary<string, float> GetProductIdAndPrice()
	{
		Dictionary<string, float> productIdAndPrice = new Dictionary<string, float>();
		foreach (VirtualCurrencyPack pack in getCurrencyPacks())
		{
			PurchaseWithMarket purchase = pack.PurchaseType as PurchaseWithMarket;
			if (purchase != null)
			{
				productIdAndPrice[purchase.MarketItem.ProductId] = (float)purchase.MarketItem.Price;
			}
		}
		return productIdAndPrice;
	}

	private VirtualCurrencyPack[] getCurrencyPacks()
	{
		if (GoldStore.StoreAssets == null)
		{
			return new VirtualCurrencyPack[0];
		}
		return GoldStore.StoreAssets.GetCurrencyPacks();
	}
}
