/*
 * Keeps a persisted queue of gold transactions and sends them to the backend one at a time, then
 * reloads the player's gold. Each report method serializes a request body, appends it to the
 * queue, saves the queue and asks GoldTransactionSyncWorker to sync. The worker holds the same
 * list instance and removes entries as the server accepts them. When a run ends, either drained or
 * stopped by a failure, syncComplete saves what is left and fetches gold, which raises
 * GoldUpdated. init should run once after construction, because its callback fires only after that
 * first gold fetch.
 */
using System;

/// <summary>
/// gold sync with transaction list
/// </summary>
public class GoldSyncController
{
	private readonly IBackendHandler backendHandler;
	private readonly ILocalStorage localStorage;
	private readonly GoldTransactionList goldTransactionList;
	private GoldTransactionSyncWorker worker;
	private Action<bool> onInitCallback;
	private Action<bool> mergeCompleteDelegate;
	public delegate void goldUpdated(int gold);
	public event goldUpdated GoldUpdated;

	public GoldSyncController(ILocalStorage localStorage, IBackendHandler backendHandler, bool syncImmediate = true)
	{
		this.localStorage = localStorage;
		this.backendHandler = backendHandler;

		// The queue is loaded from local storage, so transactions still unsent at the last
		// shutdown are picked up by the next sync.
		goldTransactionList = localStorage.LoadUserData<GoldTransactionList>("goldTransactionList", true);
		worker = new GoldTransactionSyncWorker(syncComplete, backendHandler);
	}

	/// <summary>
	/// first call sync
	/// </summary>
	public void init(Action<bool> onInitCallback, ILocalStorage persistentStoreForPreviousPlayer)
	{
		// Moves a previous player's unsent transactions into this queue, then empties and saves
		// that player's store so they are not sent twice; with 2 old and 1 current, this queue
		// holds 3 and the old one holds 0.
		if (persistentStoreForPreviousPlayer != null)
		{
			mergeOldGoldTransection(persistentStoreForPreviousPlayer);
		}

		if (backendHandler != null)
		{
			this.onInitCallback = onInitCallback;
			// With transactions pending, the gold fetch waits until syncComplete; with none, gold
			// is fetched at once, and in both cases the stored callback fires from
			// getGoldFromServer.
			if (goldTransactionList.Count > 0)
			{
				worker.sync(goldTransactionList);
			}
			else
			{
				getGoldFromServer();
			}
		}
		else if (onInitCallback != null)
		{
			// Without a backend nothing is synced and init reports success straight away.
			onInitCallback(true);
		}
	}

	private void mergeOldGoldTransection(ILocalStorage persistentStoreForPreviousPlayer)
	{
		GoldTransactionList oldGoldTransectionList = persistentStoreForPreviousPlayer.LoadUserData<GoldTransactionList>("goldTransactionList", true);

		if (oldGoldTransectionList != null)
		{
			goldTransactionList.MergeWith(oldGoldTransectionList);
			oldGoldTransectionList.GenerateDefaultData();
			persistentStoreForPreviousPlayer.SaveUserData(oldGoldTransectionList, "goldTransactionList");
		}

		saveGoldTransection();
	}

	/// <summary>
	/// report buying permanently boost
	/// </summary>
	public void reportBuyPermanentBooster(string permanentBoosterName)
	{
		BuyTransactionData jsonData = new BuyTransactionData("charm", new[] { permanentBoosterName });
		createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.SpendGold, IWWW2_HttpMethod.POST);
	}

	/// <summary>
	/// report buying ingame boost
	/// </summary>
	public void reportBuyInGameBooster(string[] itemTypes)
    {
        BuyTransactionData jsonData = new BuyTransactionData("ingame_booster", itemTypes);
        createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.SpendGold, IWWW2_HttpMethod.POST);
    }

    /// <summary>
    /// report buying hearts
    /// </summary>
    public void reportBuyHearts(int heartCount)
    {
        // Wrapping the count in an int array makes BuyTransactionData use its numeric variant, so
        // 5 hearts gives itemType "ticket_slot" with items [5].
        int[] heartCounts = { heartCount };

        BuyTransactionData jsonData = new BuyTransactionData("ticket_slot", heartCounts);
        createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.SpendGold, IWWW2_HttpMethod.POST);
    }

    /// <summary>
    /// report buying full hearts
    /// </summary>
    public void reportBuyFullHearts()
    {
        string[] fullTicket = { "full" };

        BuyTransactionData jsonData = new BuyTransactionData("ticket_slot", fullTicket);
        createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.SpendGold, IWWW2_HttpMethod.POST);
    }

    /// <summary>
    /// report unlocking a chapter
    /// </summary>
    public void reportUnlockChapter(int gateLevelNumber)
    {
        int[] unlockGateNumber = { gateLevelNumber };

        BuyTransactionData jsonData = new BuyTransactionData("unlock_chapter", unlockGateNumber);
        createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.SpendGold, IWWW2_HttpMethod.POST);
    }

	/// <summary>
	/// report apple purchase data
	/// </summary>
	public void reportApplePurchase(string productId, string receiptData)
	{
		ApplePurchaseData jsonData = new ApplePurchaseData(productId, receiptData);

		createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.BuyGold, IWWW2_HttpMethod.POST);
	}

	/// <summary>
	/// report google purchase data
	/// </summary>
	public void reportGooglePurchase(string productId, string orderId, string purchaseToken)
	{
		GooglePurchaseData jsonData = new GooglePurchaseData(productId, orderId, purchaseToken);

		createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.BuyGold, IWWW2_HttpMethod.POST);
	}

	/// <summary>
	/// report amazon purchase data
	/// </summary>
	public void reportAmazonPurchase(string amazonUserId, string productId, string receiptId)
    {
		// Debug builds mark Amazon receipts as sandbox, release builds do not.
		bool sandbox = UnityEngine.Debug.isDebugBuild;
		
		AmazonPurchaseData jsonData = new AmazonPurchaseData(amazonUserId, productId, receiptId, sandbox);

		createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.BuyGold, IWWW2_HttpMethod.POST);
	}

    /// <summary>
    /// report facebook purchase data
    /// </summary>
    public void reportFacebookPurchase(string requestId, string signedRequest)
	{
        FacebookPurchaseData jsonData = new FacebookPurchaseData(signedRequest);

        // Facebook purchases use PUT, and requestId travels in args, which
        // PurchaseTransactionSaver formats into the PurchaseVerify URL.
        createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.BuyGold, IWWW2_HttpMethod.PUT, requestId);
	}

	/// <summary>
	/// report gold changing
	/// </summary>
	public void reportSpendGoldByAmount(int amount, string reason)
	{
		SpendGoldTransactionData jsonData = new SpendGoldTransactionData(amount, reason);
		createAndAddGoldTransaction(jsonData.ToJson(), GoldTransactionType.SpendGoldByAmount, IWWW2_HttpMethod.POST);
	}

	/// <summary>
	/// The transaction is saved before the send starts, so it remains in storage if the call never
	/// finishes. If the worker is already busy, the new entry is still sent, because the running
	/// chain reads the same list when it moves on.
	/// </summary>
	private void createAndAddGoldTransaction(string JSON, GoldTransactionType transactionType, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.POST, params string[] args)
	{
		GoldTransaction goldTransaction = new GoldTransaction(JSON, transactionType, httpMethod, args);

		goldTransactionList.Add(goldTransaction);
		UnityEngine.Debug.Log("JSON " + transactionType);
		saveGoldTransection();
		worker.sync(goldTransactionList);
	}

	/// <summary>
	/// after sync, call this
	/// </summary>
	private void syncComplete()
	{
		saveGoldTransection();
		getGoldFromServer();
	}

	private void getGoldFromServer()
	{
		PlayerItemsLoader loader = new PlayerItemsLoader(backendHandler);
		// x is null when the request fails, so GoldUpdated is raised only on success.
		// onInitCallback still gets true and is then cleared, so later gold refreshes do not call
		// it again.
		loader.loadPlayerItems(x =>
		{
			if (x != null)
			{
				if (GoldUpdated != null)
				{
					GoldUpdated(x.gold);
				}
			}

			if (onInitCallback != null)
			{
				onInitCallback(true);
                onInitCallback = null;
			}
		});
	}

	private void saveGoldTransection()
	{
		localStorage.SaveUserData(goldTransactionList, "goldTransactionList");
	}
}

/// <summary>
/// transaction saver for spending gold
/// </summary>
class GoldTransactionSaver
{
	private readonly string json;
	private readonly Action<bool> callback;
	private IBackendHandler backendHandler;

	private readonly string ServerCallURL;

	/// <summary>
	/// The URL depends on the transaction type: SpendGold goes to BuyItemsWithGold and
	/// SpendGoldByAmount to RemoveGold, both formatted with the user item id. Any other type leaves
	/// ServerCallURL unset.
	/// </summary>
	public GoldTransactionSaver(IBackendHandler backendHandler, string json, Action<bool> callback, 
	                            GoldTransactionType goldTransactionType)
	{
		this.backendHandler = backendHandler;
		this.json = json;
		this.callback = callback;

		switch (goldTransactionType)
		{
			case GoldTransactionType.SpendGold:
				ServerCallURL = string.Format(BackendURL.BuyItemsWithGold, backendHandler.GetUserItemID());
			break;

			case GoldTransactionType.SpendGoldByAmount:
				ServerCallURL = string.Format(BackendURL.RemoveGold, backendHandler.GetUserItemID());
				break;
		}
	}

	public void saveToServer()
	{
        // The request is always sent as POST.
        backendHandler.MakeBackendRequest(ServerCallURL, backendCallback, json, IWWW2_HttpMethod.POST);
	}

    private void backendCallback(BackendResult result)
    {
        // Status 200 and 422 both count as success, so the entry is removed from the queue; any
        // other status leaves it queued.
        if ((int)result.StatusCode == 200 || (int)result.StatusCode == 422)
        {
            callback(true);
        }
        else
        {
            callback(false);
        }
    }
}

/// <summary>
/// transaction sync worker
/// </summary>
public class GoldTransactionSyncWorker
{
	/// <summary>
	/// This is the controller's own list instance, so RemoveAt here also shrinks the list the
	/// controller saves.
	/// </summary>
	private GoldTransactionList goldTransactionList;
	private bool transactionInProgress;
	private readonly Action completeCallback;
	private IBackendHandler backendHandler;

	public GoldTransactionSyncWorker(Action completeCallback, IBackendHandler backendHandler)
	{
		this.backendHandler = backendHandler;
		this.completeCallback = completeCallback;
	}

	/// <summary>
	/// The list reference is refreshed on every call, but a send starts only when none is running;
	/// otherwise the running chain continues through the entries.
	/// </summary>
	public void sync(GoldTransactionList goldTransactionList)
	{
		this.goldTransactionList = goldTransactionList;

		if (!transactionInProgress && backendHandler != null)
		{
			sendFirstTransaction();
		}
	}

	private void sendFirstTransaction()
	{
		if (transactionInProgress)
		{
			return;
		}

		transactionInProgress = true;

		if (goldTransactionList.Count == 0)
		{
			return;
		}

		// Transactions are sent strictly in order, always from index 0, and the head is removed
		// only after the server accepts it.
		GoldTransaction goldTransaction = goldTransactionList[0];
		if (goldTransaction.TransactionType == GoldTransactionType.BuyGold)
		{
			// BuyGold entries go through purchase verification with their own HTTP method and URL
			// args; every other type goes through GoldTransactionSaver.
			PurchaseTransactionSaver purchaseSaver = new PurchaseTransactionSaver(backendHandler, goldTransaction.Json, callback, goldTransaction.httpMethod, goldTransaction.args);
			purchaseSaver.saveToServer();
		}
		else
		{
			GoldTransactionSaver goldSaver = new GoldTransactionSaver(backendHandler, goldTransaction.Json, callback, goldTransaction.TransactionType);
			goldSaver.saveToServer();
		}
	}

	/// <summary>
	/// On success the head is removed and the next entry is sent, or completeCallback runs once the
	/// list is empty. On failure the chain stops and the head stays first; with queue [A,B,C], if A
	/// succeeds and B fails, the queue is left as [B,C] and syncComplete saves it.
	/// </summary>
	private void callback(bool success)
	{
		if (success)
		{
			goldTransactionList.RemoveAt(0);
			transactionInProgress = false;

			if (goldTransactionList.Count > 0)
			{
				sendFirstTransaction();
			}
			else
			{
				completeCallback();
			}
		}
		else
		{
			transactionInProgress = false;
			DebugEx.Print(Channel.GoldTransactionSyncWorker, "Gold transaction server call failed");
			completeCallback();
		}
	}
}
