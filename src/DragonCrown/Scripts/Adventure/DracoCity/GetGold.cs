using UnityEngine;
using Soomla.Store;

public class GetGold : DCUIComponent
{
	public string returningUi = string.Empty;

	public void BuyGoldPack(int packIndex)
	{
		BuyPack(packIndex);
	}

	public static void BuyPack(int packIndex)
	{
		VirtualCurrencyPack pack = StoreInfo.CurrencyPacks[packIndex];
		AnalyticsManager.GetInstance().GetAnalytics().GetGold(pack.CurrencyAmount, AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
		StoreInventory.BuyItem(pack.ItemId);
	}

	public override void Hide()
	{
		base.Hide();

		if (returningUi != string.Empty)
		{
			DCUIManager.Instance.Show(returningUi);
		}

		returningUi = string.Empty;
	}
}
