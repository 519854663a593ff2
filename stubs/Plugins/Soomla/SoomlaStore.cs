// Stand-in for Soomla Store (SoomlaStore, StoreEvents, StoreInfo, StoreInventory): a plain stand-in; every purchase ends
// cancelled, unpaid, unless a test approves it (SoomlaStore.ApproveNextPurchaseForTest).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	// Events are raised at once, inside the call that causes them.
	public static class StoreEvents
	{
		public delegate void Action();

		public static event Action OnSoomlaStoreInitialized;
		public static event Action OnIabServiceStarted;
		public static event Action OnIabServiceStopped;
		public static event Action OnBillingNotSupported;
		public static event System.Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static event System.Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static event System.Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event System.Action<string> OnUnexpectedErrorInStore;

		internal static void SoomlaStoreInitialized() { if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized(); }
		internal static void MarketItemsRefreshFinished(List<MarketItem> items) { if (OnMarketItemsRefreshFinished != null) OnMarketItemsRefreshFinished(items); }
		internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) { if (OnMarketPurchaseCancelled != null) OnMarketPurchaseCancelled(item); }
		internal static void UnexpectedErrorInStore(string message) { if (OnUnexpectedErrorInStore != null) OnUnexpectedErrorInStore(message); }

		internal static void MarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
		{
			if (OnMarketPurchase != null) OnMarketPurchase(item, payload, extra);
		}
	}

	public static class SoomlaStore
	{
		static readonly Queue<string[]> approvals = new Queue<string[]>();
		static int nextOrder = 1;

		// Records the assets for StoreInfo, raises OnSoomlaStoreInitialized, then lists the packs' market items
		// (OnMarketItemsRefreshFinished), each priced in US dollars where the assets leave the price text empty.
		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.currencyPacks = new List<VirtualCurrencyPack>(storeAssets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]);
			Debug.Log("[Soomla] Initialize: " + StoreInfo.currencyPacks.Count + " currency packs");
			StoreEvents.SoomlaStoreInitialized();
			List<MarketItem> marketItems = StoreInfo.currencyPacks.Select(p => p.PurchaseType).OfType<PurchaseWithMarket>().Select(p => p.MarketItem).ToList();
			foreach (MarketItem item in marketItems)
				if (string.IsNullOrEmpty(item.MarketPriceAndCurrency)) item.MarketPriceAndCurrency = "$" + item.Price.ToString("0.00", CultureInfo.InvariantCulture);
			StoreEvents.MarketItemsRefreshFinished(marketItems);
		}

		// Test-only: the next market purchase goes through (OnMarketPurchase, with these or made-up order details).
		public static void ApproveNextPurchaseForTest(string orderId = null, string purchaseToken = null)
		{
			int n = nextOrder++;
			approvals.Enqueue(new[] { orderId ?? "TEST-ORDER-" + n, purchaseToken ?? "test-purchase-token-" + n });
		}

		// Test-only: back to the start (no assets, no approvals).
		public static void ResetForTest()
		{
			StoreInfo.currencyPacks = new List<VirtualCurrencyPack>();
			approvals.Clear();
		}

		internal static string[] TakeApproval() { return approvals.Count > 0 ? approvals.Dequeue() : null; }
	}

	public static class StoreInfo
	{
		internal static List<VirtualCurrencyPack> currencyPacks = new List<VirtualCurrencyPack>();
		public static List<VirtualCurrencyPack> CurrencyPacks { get { return currencyPacks; } }
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			VirtualCurrencyPack item = StoreInfo.currencyPacks.FirstOrDefault(p => p.ItemId == itemId);
			if (item == null || !(item.PurchaseType is PurchaseWithMarket))
			{
				Debug.LogError("[Soomla] BuyItem " + itemId + ": no such market item");
				StoreEvents.UnexpectedErrorInStore("Couldn't find a market item with itemId: " + itemId);
				return;
			}
			string[] approval = SoomlaStore.TakeApproval();
			if (approval == null)
			{
				Debug.Log("[Soomla] BuyItem " + itemId + ": cancelled, unpaid");
				StoreEvents.MarketPurchaseCancelled(item);
				return;
			}
			Debug.Log("[Soomla] BuyItem " + itemId + ": approved by the test, order " + approval[0]);
			StoreEvents.MarketPurchase(item, "", new Dictionary<string, string> { { "orderId", approval[0] }, { "purchaseToken", approval[1] } });
		}
	}
}
