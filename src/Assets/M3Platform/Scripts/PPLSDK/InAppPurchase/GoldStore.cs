using System;

/// <summary>
/// player's gold: the balance kept locally, spending and rewards sent to the server by the
/// GoldSyncController and RewardManager, and the server's balance taken once they are synced
/// </summary>
public class GoldStore
{
	private const string GoldBalanceKey = "GoldBalance";

	private ILocalStorage localStorage;
	private UserItem goldBalance = new UserItem();
	private GoldSyncController goldSyncController;
	private RewardManager rewardManager;
	private IGoldMarket goldMarket;
	private Action<bool> initCallback;

	/// <summary>
	/// gold packs on sale: the game's own (OCStoreAssets) unless set before the store starts
	/// </summary>
	public static Soomla.Store.IStoreAssets StoreAssets { get; set; } = new OCStoreAssets();

	public bool UseLocalData;

	public GoldSyncController GoldSyncController
	{
		get { return goldSyncController; }
	}

	public RewardManager RewardManager
	{
		get { return rewardManager; }
	}

	public void InitStore(ILocalStorage localStorage, IBackendHandler backendHandler, Action<bool> initCallback = null, ILocalStorage previousLocalStorage = null)
	{
		this.localStorage = localStorage;
		this.initCallback = initCallback;

		if (UseLocalData)
		{
			goldBalance = localStorage.LoadUserData<UserItem>(GoldBalanceKey, true);
		}

		if (previousLocalStorage != null && backendHandler == null)
		{
			UserItem previousBalance = previousLocalStorage.LoadUserData<UserItem>(GoldBalanceKey, false);
			if (previousBalance != null && previousBalance.Gold > 0)
			{
				goldBalance.Gold += previousBalance.Gold;
				previousBalance.Gold = 0;
				previousLocalStorage.SaveUserData(previousBalance, GoldBalanceKey);
			}
		}
		save();

		goldSyncController = new GoldSyncController(localStorage, backendHandler);
		goldSyncController.GoldUpdated += onGoldUpdated;

		if (StoreAssets != null)
		{
			goldMarket = SoomlaGoldMarket.Create(StoreAssets, goldSyncController);
			goldMarket.AddOnPurchase(onGoldPurchased);
		}

		rewardManager = new RewardManager(localStorage, backendHandler, this);
		rewardManager.Init(rewardsSent => {
			goldSyncController.init(onSyncInit, previousLocalStorage);
		}, previousLocalStorage);
	}

	public int GetGoldLeft()
	{
		return goldBalance.Gold;
	}

	public bool SpendGold(int amount)
	{
		if (amount < 0 || goldBalance.Gold < amount)
		{
			return false;
		}

		goldBalance.Gold -= amount;
		save();
		return true;
	}

	public void GiveGold(int amount)
	{
		if (amount <= 0)
		{
			return;
		}

		goldBalance.Gold += amount;
		save();
	}

	public void Destroy()
	{
		if (goldSyncController != null)
		{
			goldSyncController.GoldUpdated -= onGoldUpdated;
		}

		if (goldMarket != null)
		{
			goldMarket.RemoveOnPurchase(onGoldPurchased);
			goldMarket.Destroy();
			goldMarket = null;
		}
		initCallback = null;
	}

	private void onSyncInit(bool success)
	{
		if (initCallback != null)
		{
			Action<bool> callback = initCallback;
			initCallback = null;
			callback(true);
		}
	}

	private void onGoldUpdated(int gold)
	{
		goldBalance.Gold = gold;
		goldBalance.MostRecentTimeStamp = DateTime.Now;
		save();
	}

	private void onGoldPurchased(IGoldItem goldItem)
	{
		GiveGold(goldItem.CurrencyAmount);
	}

	private void save()
	{
		if (UseLocalData && localStorage != null)
		{
			localStorage.SaveUserData(goldBalance, GoldBalanceKey);
		}
	}
}
