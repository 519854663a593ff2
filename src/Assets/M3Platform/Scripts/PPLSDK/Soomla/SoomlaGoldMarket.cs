using UnityEngine;
using Soomla.Store;
using System;
using System.Collections.Generic;

/// <summary>
/// Soomla in-app purchase 사용시 Gold market
/// </summary>
public class SoomlaGoldMarket : IGoldMarket
{
    static Dictionary<string, MarketItem> marketItems = new Dictionary<string, MarketItem>();
    static List<VirtualCurrencyPack> virtualCurrencyPacks = null;

    GoldSyncController goldSyncController;
    bool iapEnabled = false;

    static bool soomlaInitialized = false;

    public SoomlaGoldMarket()
    {
    }

    public static SoomlaGoldMarket Create(IStoreAssets storeAssets, GoldSyncController goldSyncController)
    {
        SoomlaGoldMarket soomlaGoldMarket = new SoomlaGoldMarket();
        soomlaGoldMarket.Initialize(GoldStore.StoreAssets, goldSyncController);
        return soomlaGoldMarket;
    }

    /// <summary>
    /// 초기화 시 storeAssets 리스트에 정의된 VirtualCurrencyPack 들은 구매 목록이 됨
    /// </summary>
    /// <param name="storeAssets">구매 가능 아이템 정보가 담긴 IStoreAssets 인터페이스를 구현한 객체</param>
    public void Initialize(IStoreAssets storeAssets, GoldSyncController goldSyncController)
    {
        iapEnabled = false;

        this.goldSyncController = goldSyncController;

        StoreEvents.OnMarketPurchaseCancelled += new Action<PurchasableVirtualItem>(onMarketPurchaseCanelled);
        StoreEvents.OnMarketPurchase += new Action<PurchasableVirtualItem, String, Dictionary<string, string>>(onMarketPurchase);
        StoreEvents.OnUnexpectedErrorInStore += new Action<string>(onMarketError);
        StoreEvents.OnMarketItemsRefreshFinished += new Action<List<MarketItem>>(onMarketItemsRefreshed);
        StoreEvents.OnSoomlaStoreInitialized += new StoreEvents.Action(onStoreControllerInitialized);

#if UNITY_IOS
        StoreEvents.OnIabServiceStarted += new StoreEvents.Action(onIabServicesStarted);
        StoreEvents.OnIabServiceStopped += new StoreEvents.Action(onIabServicesEnded);
#endif
#if UNITY_ANDROID
        iapEnabled = true;
        StoreEvents.OnIabServiceStarted += new StoreEvents.Action(onIabServicesStarted);
        StoreEvents.OnIabServiceStopped += new StoreEvents.Action(onIabServicesEnded);
#endif
        StoreEvents.OnBillingNotSupported += new StoreEvents.Action(onIabServicesEnded);

        if (!soomlaInitialized)
        {
            SoomlaStore.Initialize(storeAssets);
            soomlaInitialized = true;
        }
        else
        {
            // 이미 초기화 돼있으면, 콜백이 발생하지 않이므로 초기화를 직접 호출해줌
            onStoreControllerInitialized();
        }
    }

    private void onIabServicesStarted()
    {
        iapEnabled = true;
    }

    private void onIabServicesEnded()
    {
        iapEnabled = false;
    }

    /// <summary>
    /// 아이템 구매해서 gold 얻기
    /// </summary>
    public void BuyItem(string itemId)
    {
        if (iapEnabled)
        {
            StoreInventory.BuyItem(itemId);
        }
        else
        {
            onMarketError("IAB is disabled");
        }
    }

	#region 이벤트 대리등록

	event Action OnInitialized;
	event Action<IGoldItem> OnPurchase;
    event Action OnCancelPurchase;

    /// <summary>
    /// 초기화 종료 후 발생하는 이벤트 대리등록
    /// </summary>
    public void AddOnInitialized(Action func)
	{
		OnInitialized += func;
	}

    /// <summary>
    /// 초기화 종료 후 발생하는 이벤트 대리등록해지
    /// </summary>
    public void RemoveOnInitialized(Action func)
	{
		OnInitialized -= func;
	}

    /// <summary>
    /// 구매완료후 발생하는 이벤트 대리등록
    /// </summary>
    public void AddOnPurchase(Action<IGoldItem> func)
	{
		OnPurchase += func;
	}

    /// <summary>
    /// 구매완료 후 발생하는 이벤트 대리등록해지
    /// </summary>
    public void RemoveOnPurchase(Action<IGoldItem> func)
	{
		OnPurchase -= func;
	}

    /// <summary>
    /// 구매취소시 호출 됨
    /// </summary>
    public void AddOnCancelPurchase(Action func)
    {
        OnCancelPurchase += func;
    }

    /// <summary>
    /// 구매취소시 호출 됨
    /// </summary>
    public void RemoveOnCancelPurchase(Action func)
    {
        OnCancelPurchase -= func;
    }

    #endregion

    /// <summary>
    /// product Id로 MarketItem 얻기
    /// </summary>
    public MarketItem GetMarketItemForProductId(string productId)
    {
        if (!marketItems.ContainsKey(productId))
        {
            return null;
        }

        return marketItems[productId];
    }

    /// <summary>
    /// VirtualCurrencyPack List 얻기
    /// IAB 초기화 완료 후에 호출 가능
    /// </summary>
    public List<VirtualCurrencyPack> GetVirtualCurrencyPacks()
    {
        return virtualCurrencyPacks;
    }

    /// <summary>
    /// 객체 삭제 시 (씬 전환)
    /// </summary>
    public void Destroy()
    {
        OnPurchase = null;
        OnInitialized = null;

        // 이벤트 등록 해제 하기
        StoreEvents.OnMarketPurchaseCancelled -= new Action<PurchasableVirtualItem>(onMarketPurchaseCanelled);
        StoreEvents.OnUnexpectedErrorInStore -= new Action<string>(onMarketError);
        StoreEvents.OnMarketPurchase -= new Action<PurchasableVirtualItem, String, Dictionary<string, string>>(onMarketPurchase);
        StoreEvents.OnMarketItemsRefreshFinished -= new Action<List<MarketItem>>(onMarketItemsRefreshed);
        StoreEvents.OnSoomlaStoreInitialized -= new StoreEvents.Action(onStoreControllerInitialized);
    }

    private void onInitialized()
    {
        if (OnInitialized != null)
        {
            OnInitialized();
        }
    }

    private void onMarketError(string message)
    {
        Debug.LogError("There is an unexpect error on store. Cancel the purchase :" + message);

        if (OnCancelPurchase != null)
        {
            OnCancelPurchase();
        }
    }


    private void onMarketPurchaseCanelled(PurchasableVirtualItem obj)
    {
        if (OnCancelPurchase != null)
        {
            OnCancelPurchase();
        }
    }

    /// <summary>
    /// [내부용]구매 완료 후 발생하는 이벤트
    /// </summary>
    private void onMarketPurchase(PurchasableVirtualItem arg1, String payload, Dictionary<string, string> extra)
    {
        if (OnPurchase == null || arg1 is VirtualCurrencyPack == false)
        {
            // if OnPurchase doing nothing return
            return;
        }

        VirtualCurrencyPack virtualCurrencyPack = (VirtualCurrencyPack)arg1;
		string orderId = string.Empty;
        string productID = (virtualCurrencyPack.PurchaseType as PurchaseWithMarket).MarketItem.ProductId;
        double price = (virtualCurrencyPack.PurchaseType as PurchaseWithMarket).MarketItem.Price;
        orderId = extra["orderId"];
        string purchaseToken = extra["purchaseToken"];

        goldSyncController.reportGooglePurchase(productID, orderId, purchaseToken);

        // 인게임에 gold 추가
        SoomlaGoldItem item = new SoomlaGoldItem(virtualCurrencyPack.CurrencyAmount, productID, orderId, price);

        if (OnPurchase != null)
        {
            OnPurchase(item);
        }
    }

    /// <summary>
    /// [내부용]마켓 정보 갱신 끝난 직후 이벤트
    /// </summary>
    private void onMarketItemsRefreshed(List<MarketItem> itemList)
    {
        marketItems.Clear();
        foreach (MarketItem item in itemList)
        {
            marketItems.Add(item.ProductId, item);
        }

        virtualCurrencyPacks = StoreInfo.CurrencyPacks;
    }

    /// <summary>
    /// 이미 초기화 돼 있을 때, 초기화 함수 호출 유도
    /// </summary>
    private void onStoreControllerInitialized()
    {
        virtualCurrencyPacks = StoreInfo.CurrencyPacks;
    }
}
