/*
 * Tracks gift counts per type and optional level locally, and keeps a queue of add and use
 * transactions that is posted to the backend. AddGift and UseGift update the count at once, queue
 * one transaction per unit, save both lists and trigger a send. Only one batch is in flight at a
 * time: pending transactions move to the sending list, and on failure they are merged back into
 * pending. The first time the queue has nothing to send, the server's gift list is fetched once
 * and replaces the local counts.
 */
using System;
using JsonFx.Json;

public class GiftManager
{
	
	private class postGiftResult
	{
		public GiftTransactionList addFailed;
		public GiftTransactionList useFailed;
	}
	private class getGiftResult
	{
		public getGiftData[] gifts;
	}
	private class getGiftData
	{
		public int? levelNumber;
		public string giftType;
		public int giftAmount;
	}

	private ILocalStorage localStorageHandler;
	private IBackendHandler backendHandler;
	private Action<bool> initCallback;

	private GiftDataList giftDataList;
	private GiftTransactionList sendingGiftTransectionList;
	private GiftTransactionList pendingGiftTransectionList = new GiftTransactionList();


	/// <summary>
	/// Guards the single server load done through loadGift.
	/// </summary>
	private bool isFirstStart = true;

	/// <summary>
	/// Order matters here. Stored data is loaded first, then legacy keys are converted and
	/// previous-player data is merged. Only then is a send started, which also leads to the first
	/// server load.
	/// </summary>
	public GiftManager(ILocalStorage localStorage, IBackendHandler backendHandler,ILocalStorage previousLocalStorage = null)
	{
		this.localStorageHandler = localStorage;
		this.backendHandler = backendHandler;

		this.loadLocally();
		this.oldGiftFormatConverter();

		if (previousLocalStorage != null)
			this.mergeWithOldData(previousLocalStorage);
		
		this.SendPendingGiftTrasection();
	}

	#region -------- PUBLIC API --
	/// <summary>
	/// Fails without changing anything when the entry is missing or holds fewer than quantity. For
	/// example, holding 3 and using 2 leaves 1 and queues two use entries, while using 4 returns
	/// false.
	/// </summary>
	public bool UseGift(string giftType, int? levelId = null, int quantity = 1)
	{
		GiftData temp = this.giftDataList.Find(g=>g.GiftType == giftType && g.LevelId == levelId);
		if(temp == null || temp.Quantity - quantity < 0)
		{
			return false;
		}
		temp.Quantity -= quantity;
		for(int i = 0 ; i < quantity ; i++)
		{
			this.pendingGiftTransectionList.CreateUseGift(giftType, levelId);
		}
		this.saveLocally();
		this.SendPendingGiftTrasection();
		return true;
	}
	public void AddGift(string giftType,int? levelId = null,int quantity = 1) 
	{
		GiftData temp = this.giftDataList.Find(g=>g.GiftType == giftType && g.LevelId == levelId);
		if(temp == null)
		{
			this.giftDataList.Add(new GiftData {GiftType = giftType, LevelId = levelId, Quantity = quantity});
		}
		else 
		{
			temp.Quantity += quantity;
		}

		// One transaction is queued per unit, so adding 5 queues five entries rather than one
		// entry with a count.
		for(int i = 0 ; i < quantity ; i++)
		{
			this.pendingGiftTransectionList.CreateAddGift(giftType, levelId);
		}
		this.saveLocally();
		this.SendPendingGiftTrasection();
	}
	public int GetGiftCount(string giftType, int? levelId = null) 
	{
		GiftData temp = this.giftDataList.Find(g=>g.GiftType == giftType && g.LevelId == levelId);
		if(temp == null) 
			return 0;
		return temp.Quantity;
		
	}
	#endregion


	#region -------- SEND / GET HANDLER

	public void SendPendingGiftTrasection() 
	{
        // Nothing is sent when there is no backend, when a batch is in flight, or when the queue
        // is empty. The first such call still starts the one-time server load.
        if (this.backendHandler == null || this.sendingGiftTransectionList != null || this.pendingGiftTransectionList.IsEmpty)
        {
            if (this.isFirstStart)
            {
                this.isFirstStart = false;
                this.loadGift();
            }
            return;
        }

		// The current queue becomes the in-flight batch, and a fresh empty queue collects any
		// changes made meanwhile.
		this.sendingGiftTransectionList = this.pendingGiftTransectionList;
		this.pendingGiftTransectionList = new GiftTransactionList();
		this.pendingGiftTransectionList.GenerateDefaultData();
		
		string url = string.Format(BackendURL.Gift, this.backendHandler.GetUserItemID());
		
		this.backendHandler.MakeBackendRequest(url, this.sendingCallback, this.sendingGiftTransectionList, IWWW2_HttpMethod.POST);
	}
	
	private void sendingCallback(BackendResult result) 
	{
		if (result.Success) 
		{
			this.sendingGiftTransectionList = null;
			this.saveLocally();

			// Changes queued during the request are sent right away, and the one-time load waits
			// until the queue is drained.
			if (!this.pendingGiftTransectionList.IsEmpty)
				this.SendPendingGiftTrasection();
            else if(this.isFirstStart)
            {
                this.isFirstStart = false;
                this.loadGift();
            }
		} 
		else 
		{
			// Failed items are appended back into the queue behind newer ones, so they go out with
			// the next send.
			this.pendingGiftTransectionList.MergeWith(this.sendingGiftTransectionList);
			this.sendingGiftTransectionList = null;
			this.saveLocally();
		}
	}

	private void loadGift() 
	{
		if (this.backendHandler == null) return;
		
		string url = string.Format(BackendURL.Gift, this.backendHandler.GetUserItemID());
		
		this.backendHandler.MakeBackendRequest(
				url,
				(BackendResult result) => 
				{
					if (result.Success)
					{
						getGiftResult remoteResult = JsonReader.Deserialize<getGiftResult>(result.Body);
						
						// The server list replaces the local counts wholesale; pending
						// transactions are left as they are.
						this.giftDataList = this.convertGetGiftResultTo(remoteResult);
						
            			this.saveLocally();
					}
				}
		);
	}

	private GiftDataList convertGetGiftResultTo(getGiftResult remoteResult)
	{
		GiftDataList resultedList = new GiftDataList();
		
		foreach(var item in remoteResult.gifts)
		{
			GiftData giftData = new GiftData();
			giftData.GiftType = item.giftType;
			giftData.LevelId = item.levelNumber;
			giftData.Quantity = item.giftAmount;
			
			resultedList.Add(giftData);
		}
		
		return resultedList;
	}

	#endregion

	#region -------- MAIN SERIALIZED LOCAL HANDLER

	/// <summary>
	/// Copy data to new user.
	/// </summary>
	/// <param name="persistentStoreForPreviousPlayer">Old persistent store.</param>
	private void mergeWithOldData(ILocalStorage persistentStoreForPreviousPlayer)
	{
		// Moves the previous player's queued transactions and gift counts into this manager. The
		// old store's copies are then emptied and saved, so they are not merged again.
		GiftTransactionList preGiftTransection = persistentStoreForPreviousPlayer.LoadUserData<GiftTransactionList>(string.Empty, true);
		if (preGiftTransection != null)
		{
			this.pendingGiftTransectionList.MergeWith(preGiftTransection);
			preGiftTransection.GenerateDefaultData();
			persistentStoreForPreviousPlayer.SaveUserData(preGiftTransection, string.Empty);
		}

		GiftDataList preGiftList = persistentStoreForPreviousPlayer.LoadUserData<GiftDataList>(string.Empty, true);
		if (preGiftList != null)
		{
			this.giftDataList.MergeWith(preGiftList);
			preGiftList.GenerateDefaultData();
			persistentStoreForPreviousPlayer.SaveUserData(preGiftList, string.Empty);
		}
		this.saveLocally();
	}

	private void loadLocally() 
	{
		this.giftDataList =this.localStorageHandler.LoadUserData<GiftDataList>(string.Empty, true);
		this.pendingGiftTransectionList = this.localStorageHandler.LoadUserData<GiftTransactionList>(string.Empty, true);
	}
	private void saveLocally() 
	{
		this.localStorageHandler.SaveUserData(this.giftDataList,string.Empty);
		this.localStorageHandler.SaveUserData(this.pendingGiftTransectionList,string.Empty);
	}
	#endregion


	//Handler buat gift lama yang masih ter pisah pisah itemnya
	private void oldGiftFormatConverter() 
	{
		// Converts legacy stored counts for levels 1 to 100 into five_more_move gifts; a stored 2
		// for level 7 becomes two AddGift calls for level 7. Each key is deleted afterwards, so
		// this runs once, and the whole step is skipped without a social user id.
		if (!string.IsNullOrEmpty(PPLSDK.SocialUserId))
		{
			for (int i = 1; i < 101; i++) 
			{
				string ownedMoreMoveKey = "moreMove:" + PPLSDK.SocialUserId + ":" + i;
				
				int ownedMoreMoveLevel = PersistentStorage.GetInt(ownedMoreMoveKey);
				if (ownedMoreMoveLevel>0) 
				{
					for (int count = 0; count < ownedMoreMoveLevel; count++) 
					{
						this.AddGift("five_more_move", i);
					}
				}

				PersistentStorage.DeleteKey(ownedMoreMoveKey);
			}

			this.saveLocally();
		}

	}
}
