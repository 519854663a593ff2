/*
 * Keeps the player's gachapon inventory in memory as a list of entries, each with an id, level,
 * max level and type, and writes the whole list to local storage after each change. A draw request
 * posts the wanted types to the backend and adds the dropped item to the list. An inventory load
 * replaces the whole list with the server's copy. Both requests use the same user-specific URL and
 * report back by callback. An id that is already owned never gets a second entry; its level goes
 * up by one instead.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class GachaponManager
{
	public delegate void DrawGachaponCallback(bool isSuccessful, string newGachapon);
	public delegate void LoadGachaponInventoryCallback(bool isSuccessful);
	
	private ILocalStorage localStorageHandler;
	private IBackendHandler backendHandler;
	
	private GachaponDataList gachaponDataList; //Berisi GachaponData;
	private string newGachapon = string.Empty;
	
	/// <summary>
	/// While a user is logged in, the list starts empty until LoadPlayerGachaponInventory fills it.
	/// The previous store is read last, so its data wins over anything loaded locally.
	/// </summary>
	public GachaponManager(ILocalStorage localStorage, IBackendHandler backendHandler, ILocalStorage previousLocalStorage = null)
	{
		this.localStorageHandler = localStorage;
		this.backendHandler = backendHandler;
		
		this.gachaponDataList = new GachaponDataList();
		
		if (!PPLSDK.IsLoggedIn)
			this.loadLocally();
		
		if (previousLocalStorage != null)
			this.LoadOldData(previousLocalStorage);
	}
	
	private class DrawGachaponResult
	{
		public GachaponResultData dropped;
	}
	
	private class GetPlayerGachaponInventoryResult
	{
		public GachaponResultData[] gachapon;
	}
	
	/// <summary>
	/// Fields missing from a server reply keep these defaults, so an entry that has no type or
	/// levels reads as common, level 1, max level 3.
	/// </summary>
	private class GachaponResultData
	{
		public string gachapon_id = string.Empty;
		public string gachapon_type = "common";
		public int level = 1;
		public int max_level = 3;
	}
	
	public GachaponDataList GachaponDataListProperty
	{
		get { return this.gachaponDataList; }
	}
	
	public string NewGachapon
	{
		get { return newGachapon; }
	}
	
	//Properties / Functions

	public int GetLevelOfGachapon(string pGachaponId)
	{
		// Returns the level of the first entry with this id, or -1 when the player does not own
		// it.
		for (int i = 0; i < this.gachaponDataList.Count; i++)
		{
			if (this.gachaponDataList[i].gachaponId == pGachaponId)
				return this.gachaponDataList[i].gachaponLevel;
		}
		
		return -1;
	}
	
	public string[] GetListOfGachaponInPlayerInventory()
	{
		List<string> listOfGachapons = new List<string>();
		for (int i = 0; i < this.gachaponDataList.Count; i++)
		{
			listOfGachapons.Add(this.gachaponDataList[i].gachaponId);
		}
		
		return listOfGachapons.ToArray();
	}

	public void loadLocally()
	{
		gachaponDataList = this.localStorageHandler.LoadUserData<GachaponDataList>(string.Empty, true);
	}

	/// <summary>
	/// Copy data to new user.
	/// </summary>
	/// <param name="persistentStoreForPreviousPlayer">Old persistent store.</param>
	private void LoadOldData(ILocalStorage persistentStoreForPreviousPlayer)
	{
		// When the previous player has a list, it is adopted and that same list is written back to
		// the old store. The current list is then saved to the new store in either case.
		GachaponDataList previousData = persistentStoreForPreviousPlayer.LoadUserData<GachaponDataList>(string.Empty, true);

		if (previousData != null)
		{
			this.gachaponDataList = previousData;
			persistentStoreForPreviousPlayer.SaveUserData(previousData, string.Empty);
		}

		this.SaveLocally();
	}

	//------ REQUESTS ------ 

	public bool DrawRandomGachapon(string[] types, DrawGachaponCallback pCallback = null)
	{
		// Returns false only when there is no backend, and the callback is not called then.
		// Otherwise it returns true at once, and the outcome arrives later through pCallback.
		if (this.backendHandler == null)
			return false;
		
		GachaponDataList prevGachaponList = new GachaponDataList(this.gachaponDataList);
		
		GachaponTransactionData transData = new GachaponTransactionData(types);
		
		string jsonString = transData.ToJson();
		
		Debug.Log("Gachapon Draw Request: " + jsonString);
		
		string url = string.Format(BackendURL.Gachapon, this.backendHandler.GetUserItemID());
		
		this.backendHandler.MakeBackendRequest(
				url,
				(BackendResult result) =>
				{
					// Any status other than 200 reports failure with an empty id and leaves the
					// inventory untouched.
					if ((int)result.StatusCode != 200)
					{
						Debug.Log("Result status code: " + result.StatusCode);
						
						if (pCallback != null)
						{
							pCallback(false, string.Empty);
						}
						return;
					}
					
					if (result.Success)
					{
						DrawGachaponResult remoteResult = JsonReader.Deserialize<DrawGachaponResult>(result.Body);
						Debug.Log("Gachapon Draw Result Body: " + result.Body);
						// If the dropped id is already owned, only its level is raised, so drawing
						// an owned level-1 item makes it level 2.
						this.AddGachaponToLocalPlayerInventory(this.ConvertDrawGachaponResultToGachaponData(remoteResult));
						
						this.newGachapon = remoteResult.dropped.gachapon_id;

						this.SaveLocally();
					}
					
					// When Success is false despite a 200 status, the callback still receives
					// NewGachapon. That value is then the id from an earlier draw, or an empty
					// string.
					if (pCallback != null)
					{
						pCallback(result.Success, newGachapon);
					}
				},
				jsonString,
				IWWW2_HttpMethod.POST
		);

		return true;
	}

	/// <summary>
	/// Unlike DrawRandomGachapon, a missing backend also reports failure through the callback
	/// before returning false.
	/// </summary>
	public bool LoadPlayerGachaponInventory(LoadGachaponInventoryCallback pCallback = null)
	{
		if (this.backendHandler == null)
		{
			if (pCallback != null)
			{
				pCallback(false);
			}
			
			return false;
		}
		
		string url = string.Format(BackendURL.Gachapon, this.backendHandler.GetUserItemID());
		
		this.backendHandler.MakeBackendRequest(
			url,
			(BackendResult result) => 
			{
				if (result.Success)
				{
					GetPlayerGachaponInventoryResult remoteResult = JsonReader.Deserialize<GetPlayerGachaponInventoryResult>(result.Body);
					// On success the server list fully replaces the local one, dropping any
					// entries held only locally, and is saved at once.
					this.gachaponDataList = new GachaponDataList();
					this.gachaponDataList = this.ConvertGetPlayerGachaponInventoryResultToGachaponDataList(remoteResult);
					
					this.SaveLocally();
				}
				
				if (pCallback != null)
				{
					pCallback(result.Success);
				}
			}
		);
		
		return true;
	}

	public void RemoveAllGachapon()
	{
		this.gachaponDataList.Clear();
		this.SaveLocally();
	}

	//********** LOCAL HANDLER

	/// <summary>
	/// Adds the gachapon to local player inventory.
	/// Digunakan jika misalnya load dari remote iitem inventory
	/// </summary>
	/// <param name="gacData">Gac data.</param>
	public void AddGachaponToLocalPlayerInventory(GachaponData gacData)
	{
		// Entries are matched by id only. An owned id gets its level raised by one and gacData is
		// discarded; a new id has gacData appended. Both paths save immediately.
		for (int i = 0; i < this.gachaponDataList.Count; i++)
		{
			if (this.gachaponDataList[i].gachaponId == gacData.gachaponId)
			{
				this.gachaponDataList[i].gachaponLevel++;
				this.SaveLocally();
				return;
			}
		}
		
		this.gachaponDataList.Add(gacData);
		
		this.SaveLocally();
    }
	
	/// <summary>
	/// Builds an entry from the arguments and applies the same rule as the other overload. The
	/// given level, max level and type are therefore used only when the id is new.
	/// </summary>
	public void AddGachaponToLocalPlayerInventory(string pGachaponId, int pGachaponLevel = 1, int pGachaponMaxLevel = 5, string pGachaponType = "common")
	{
		GachaponData gacData = new GachaponData();
		gacData.gachaponId = pGachaponId;
		gacData.gachaponLevel = pGachaponLevel;
		gacData.maxGachaponLevel = pGachaponMaxLevel;
		gacData.gachaponType = pGachaponType;

		for (int i = 0; i < this.gachaponDataList.Count; i++)
		{
			if (this.gachaponDataList[i].gachaponId == gacData.gachaponId)
			{
				this.gachaponDataList[i].gachaponLevel++;
				this.SaveLocally();
				return;
			}
		}
		
		this.gachaponDataList.Add(gacData);
		
		this.SaveLocally();
    }
	
	private GachaponDataList ConvertGetPlayerGachaponInventoryResultToGachaponDataList(GetPlayerGachaponInventoryResult result)
	{
		GachaponDataList resultedList = new GachaponDataList();
		
		for (int i = 0; i < result.gachapon.Length; i++)
		{
			GachaponData gacData = new GachaponData();
			gacData.gachaponId = result.gachapon[i].gachapon_id;
			gacData.gachaponLevel = result.gachapon[i].level;
			gacData.maxGachaponLevel = result.gachapon[i].max_level;
			gacData.gachaponType = result.gachapon[i].gachapon_type;
			
			resultedList.Add(gacData);
		}
		
		return resultedList;
	}
	
	private GachaponData ConvertDrawGachaponResultToGachaponData(DrawGachaponResult remoteResult)
	{
		GachaponData gacData = new GachaponData();
		gacData.gachaponId = remoteResult.dropped.gachapon_id;
		gacData.gachaponLevel = remoteResult.dropped.level;
		gacData.maxGachaponLevel = remoteResult.dropped.max_level;
		gacData.gachaponType = remoteResult.dropped.gachapon_type;

		return gacData;
	}
	
	/// <summary>
	/// Writes the whole list to the current local store. Every method that changes the list calls
	/// this, so storage stays in step with memory.
	/// </summary>
	private void SaveLocally()
	{
		localStorageHandler.SaveUserData(this.gachaponDataList, string.Empty);
	}
}
