/*
 * Holds the queued gold transaction, the persisted queue type, and the player item data read back
 * from the server. GoldTransaction stores a serialized request body together with how to send it.
 * GoldTransactionList is the ordered list that GoldSyncController saves and the worker drains from
 * the front. PlayerItems is filled by JsonFx from the player items response.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// gold transaction data for the server
/// </summary>
public class GoldTransaction
{
    public GoldTransactionType TransactionType;
	public string Json;
	/// <summary>
	/// Extra values formatted into the purchase verify URL; PurchaseTransactionSaver treats null as
	/// an empty array.
	/// </summary>
	public string[] args = null;
	public IWWW2_HttpMethod httpMethod;

    public GoldTransaction()
    {

    }

	public GoldTransaction(string JSON, GoldTransactionType transactionType = GoldTransactionType.SpendGold, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.POST, string[] args = null)
	{
		this.args = args;
		this.httpMethod = httpMethod;
		Json = JSON;
		TransactionType = transactionType;
	}
}

/// <summary>
/// gold transaction list
/// </summary>
public class GoldTransactionList : List<GoldTransaction>, IUserData
{
	public GoldTransactionList()
	{
	}

	/// <summary>
	/// The default state is an empty queue; this is used to clear a previous player's store after
	/// merging.
	/// </summary>
	public void GenerateDefaultData()
	{
		this.Clear();
	}

	/// <summary>
	/// Old entries are appended after the current ones, so this player's pending transactions are
	/// sent first.
	/// </summary>
	public void MergeWith(GoldTransactionList oldGoldTransectionList)
	{
		this.AddRange(oldGoldTransectionList);
	}
}

/// <summary>
/// player Gold data class
/// </summary>
public class PlayerItems
{
    public DateTime lastTicketAdded;
    public DateTime currentTime;
    public string systemMessage;
    public int gold;
    public int ticket;

    public PlayerItems()
    {
    }
}
