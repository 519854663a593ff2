/*
 * Sells virtual currency packs through Facebook Canvas payments. When the user is logged in to
 * Facebook, Initialize queries their currency. SetupMarket then rebuilds the pack list, turns USD
 * prices into localized strings and fires OnInitialized. A purchase goes through BuyItem, a
 * backend order request that returns a request id, and the Facebook pay dialog. It ends in
 * onPurchaseSuccess, which either raises OnPurchase and reports the order to the gold sync
 * controller, or raises OnCancelPurchase. The pack being bought is held in currPurchase between
 * these steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook;
using JsonFx.Json;
using UnityEngine;

public class FacebookGoldMarket : IGoldMarket
{
		/// <summary>
		/// Builds a market and initializes it with GoldStore.StoreAssets and the given sync
		/// controller.
		/// </summary>
		public static FacebookGoldMarket Create (Soomla.Store.IStoreAssets storeAssets, GoldSyncController goldSyncController)
		{
				FacebookGoldMarket goldMarket = new FacebookGoldMarket ();
				goldMarket.Initialize (GoldStore.StoreAssets, goldSyncController);
				return goldMarket;
		}
		event Action OnInitialized;
		event Action<IGoldItem> OnPurchase;
		event Action OnCancelPurchase;
		
		private GoldSyncController goldSyncController;
		private Soomla.Store.IStoreAssets storeAssets;
		private FacebookCurrency currency;
		private List<Soomla.Store.VirtualCurrencyPack> virtualCurrencyPacks = new List<Soomla.Store.VirtualCurrencyPack> ();
		private Dictionary<string,Soomla.Store.MarketItem> marketItems = new Dictionary<string, Soomla.Store.MarketItem> ();
		/// <summary>
		/// The pack of the purchase in progress. BuyItem sets it and a completed payment clears it;
		/// calling BuyItem again before then replaces it.
		/// </summary>
		private Soomla.Store.VirtualCurrencyPack currPurchase;
		
		private void InitCurrency ()
		{
				// SetupMarket runs whether the query succeeds or fails; a failed query falls back
				// to the default USD settings.
				FB.API ("me/?fields=currency", Facebook.HttpMethod.GET, delegate (FBResult result) {
						if (string.IsNullOrEmpty (result.Error)) {
								object res = JsonReader.Deserialize (result.Text);
								FacebookCurrency currency = new FacebookCurrency (res);
								this.currency = currency;
						} else {
								currency = new FacebookCurrency ();
								Debug.LogError ("Currency Query Failed: " + result.Error);
						}
						SetupMarket ();
				}, null);
		}
		
		private void SetupMarket ()
		{
				virtualCurrencyPacks.Clear ();
				marketItems.Clear ();
				virtualCurrencyPacks.AddRange (storeAssets.GetCurrencyPacks ());
				
				CultureInfo customculture = GetCurrencyCultureInfo (currency.user_currency);
				foreach (var vitualCurrencyPack in virtualCurrencyPacks) {
						Soomla.Store.PurchaseWithMarket purchaseMarket = vitualCurrencyPack.PurchaseType as Soomla.Store.PurchaseWithMarket;
						// Without a culture matching the user's currency code, the store's own
						// price string is kept. For example, usd_exchange_inverse 0.9 and a 4.99
						// price give 4.491, which is formatted with that culture's currency symbol
						// and rounding.
						if (customculture != null) {
								double facebookPrice = currency.usd_exchange_inverse * purchaseMarket.MarketItem.Price;
								var priceString = facebookPrice.ToString ("C", customculture);
								purchaseMarket.MarketItem.MarketPriceAndCurrency = priceString;
						}
		
						// Product ids must be unique across packs, because Dictionary.Add throws
						// on a duplicate key.
						marketItems.Add (purchaseMarket.MarketItem.ProductId, purchaseMarket.MarketItem);
				}
		
				if (OnInitialized != null) {
						OnInitialized ();
				}
		}
		
		
		/// <summary>
		/// Returns the first specific culture whose region uses this ISO currency code, or null
		/// when none matches. For a currency shared by many regions, enumeration order decides
		/// which format is used.
		/// </summary>
		private CultureInfo GetCurrencyCultureInfo (string currencySymbol)
		{
				foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures))
				{
						RegionInfo ri = new RegionInfo (ci.Name);
						if (ri.ISOCurrencySymbol == currencySymbol) 
						{
								return ci;
						}
				}
				return null;
		}
		
		/// <summary>
		/// When the user is not logged in to Facebook, nothing is set up: OnInitialized never fires
		/// and the pack list stays empty.
		/// </summary>
		public void Initialize (Soomla.Store.IStoreAssets storeAssets, GoldSyncController goldSyncController)
		{
				this.storeAssets = storeAssets;
				this.goldSyncController = goldSyncController;
				if (FB.IsLoggedIn) {
						InitCurrency ();
				}
		}
		
		/// <summary>
		/// Posts the user item id and product id to the backend and passes the returned requestId
		/// to callback. A failed request raises OnCancelPurchase instead, and callback is not
		/// called.
		/// </summary>
		private void OrderRequest (int userItemId, string productId, Action<string> callback)
		{
				FacebookOrderRequest request = new FacebookOrderRequest (userItemId, productId);
				string url = BackendURL.IdentifyOrder;
				PPLSDK.BackendHandler.MakeBackendRequest (url, 
						new BackendCallback (
				delegate (BackendResult result) {
						if (result.Success) {
								Dictionary<string,object> json = JsonReader.Deserialize (result.Body) as Dictionary<string,object>;
								callback (json ["requestId"].ToString ());
						} else {
								if (OnCancelPurchase != null) {
										OnCancelPurchase ();
								}
						}
				}), 
						request, IWWW2_HttpMethod.POST);
		}
		
		
		public void BuyItem (string itemId)
		{
				currPurchase = virtualCurrencyPacks.Where (vc => vc.ItemId == itemId)
				.FirstOrDefault ();
				var prodcutId = (currPurchase.PurchaseType as Soomla.Store.PurchaseWithMarket).MarketItem.ProductId;
		
				// An empty request id cancels the purchase. Otherwise the pay dialog opens for one
				// unit with that request id, and its result goes to onPurchaseSuccess.
				OrderRequest (int.Parse (PPLSDK.UserItemId), prodcutId, delegate(string requestId) {
						if (string.IsNullOrEmpty (requestId)) {
								if (OnCancelPurchase != null) {
										OnCancelPurchase ();
								}
						} else {
								string req_id = requestId;
								FacebookDelegate fbDelegate = onPurchaseSuccess;
				FB.Canvas.Pay (BackendURL.PurchaseURL + "?pid=" + prodcutId, "purchaseitem", 1, null, null, req_id, null, null, fbDelegate);
						}
				});
		}
		
		private bool CheckError (System.Collections.IDictionary dictionaryResult)
		{
				return dictionaryResult.Contains ("error_code");
		}

		private void onPurchaseSuccess (FBResult result)
		{
				// A dialog error is only logged and raises no cancel event, whereas a reply
				// holding error_code does cancel.
				if (string.IsNullOrEmpty (result.Error)) {
						object temp = JsonReader.Deserialize (result.Text);
						if (CheckError (temp as System.Collections.IDictionary)) {
								if (OnCancelPurchase != null) {
										OnCancelPurchase ();
								}
								return;
						}
						
						FacebookPaymentResponse response = new FacebookPaymentResponse (temp);
						if (Debug.isDebugBuild) {
								Debug.Log("Facebook Payment Response: " + result.Text);
						}
						// Only the completed status grants the pack. The item carries the pack's
						// currency amount, the Facebook payment id as its order id, and the store
						// price before conversion.
						if (response.status == "completed") {
								Soomla.Store.MarketItem marketItem = (currPurchase.PurchaseType as Soomla.Store.PurchaseWithMarket).MarketItem;
								var goldItem = new SoomlaGoldItem (currPurchase.CurrencyAmount, marketItem.ProductId,response.payment_id, marketItem.Price);	
								if (OnPurchase != null) {
										OnPurchase (goldItem);
								}
								// currPurchase is cleared before the request id and signed request
								// are handed to the gold sync controller.
								currPurchase = null;
								FullfillOrder (response.request_id, response.signed_request);
						} else {
								if (OnCancelPurchase != null) {
										OnCancelPurchase ();
								}
						}
				} else {
						Debug.LogError (result.Error);
				}
		}

		
		private void FullfillOrder (string requestId, string signedRequest)
		{
				goldSyncController.reportFacebookPurchase (requestId, signedRequest);
		}
		
		private void OnOrderFullfill (BackendResult result)
		{
				if (result.Success) {
						Dictionary<string,object> json = JsonReader.Deserialize (result.Body) as Dictionary<string,object>;
				} else {
						Debug.LogError ("Order Fullfillment failed: " + result.Body);
				}
		}
		

		
		public void AddOnInitialized (Action func)
		{
				OnInitialized += func;
		}
		
		public void RemoveOnInitialized (Action func)
		{
				OnInitialized -= func;
		}
		
		public void AddOnPurchase (Action<IGoldItem> func)
		{
				OnPurchase += func;
		}
		
		public void RemoveOnPurchase (Action<IGoldItem> func)
		{
				OnPurchase -= func;
		}
		
		public void AddOnCancelPurchase (Action func)
		{
				OnCancelPurchase += func;
		}
		
		public void RemoveOnCancelPurchase (Action func)
		{
				OnCancelPurchase -= func;
		}
		
		public Soomla.Store.MarketItem GetMarketItemForProductId (string productId)
		{
				if (marketItems.ContainsKey (productId)) {
						return marketItems [productId];
				}
				return null;
		}
		
		/// <summary>
		/// Returns the internal list itself, which SetupMarket clears and refills.
		/// </summary>
		public List<Soomla.Store.VirtualCurrencyPack> GetVirtualCurrencyPacks ()
		{
				return virtualCurrencyPacks;
		}
		
		/// <summary>
		/// Drops every subscriber of all three events.
		/// </summary>
		public void Destroy ()
		{
				OnPurchase = null;
				OnInitialized = null;
				OnCancelPurchase = null;
		}

		
}
