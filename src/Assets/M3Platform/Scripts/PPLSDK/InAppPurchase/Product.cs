/*
 * Request body classes for gold purchases and gold spending. Each one implements IJsonSerializable
 * by having JsonFx serialize its public fields, and GoldSyncController stores that JSON in a
 * GoldTransaction. The store purchase classes default userItemId to -1 in their short
 * constructors. PurchaseTransactionSaver later replaces the text -1 in the stored JSON with the
 * backend's user item id.
 */
using UnityEngine;

/// <summary>
/// amazon purchase data class
/// </summary>
class AmazonPurchaseData : IJsonSerializable
{
	/// <summary>
	/// The four-argument constructor used by GoldSyncController leaves this at -1, which becomes
	/// "userItemId":-1 in the JSON.
	/// </summary>
	public int userItemId = -1;
	public string amazonUserId;
	public string productId;
	public string receiptId;
	public bool sandbox;

	public AmazonPurchaseData(string amazonUserId, string productId, string receiptId, bool sandbox)
	{
		this.amazonUserId = amazonUserId;
		this.productId = productId;
		this.receiptId = receiptId;
		this.sandbox = sandbox;
	}

	/// <summary>
	/// This overload sets userItemId explicitly and leaves sandbox false.
	/// </summary>
	public AmazonPurchaseData(string userId, int userItemId, string productId, string receiptId)
	{
		this.userItemId = userItemId;
		amazonUserId = userId;
		this.productId = productId;
		this.receiptId = receiptId;
	}
#region IJsonSerializable implementation

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this);
	}

#endregion
}

/// <summary>
/// apple purchase data class
/// </summary>
class ApplePurchaseData : IJsonSerializable
{
	public int userItemId = -1;
	public string receiptData;
	public string productId;

	public ApplePurchaseData(string productId, string receiptData)
	{
		this.productId = productId;
		this.receiptData = receiptData;
	}

	public ApplePurchaseData(int userItemId, string productId, string receiptData)
	{
		this.userItemId = userItemId;
		this.productId = productId;
		this.receiptData = receiptData;
	}
#region IJsonSerializable implementation

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this);
	}

#endregion
}

/// <summary>
/// buy transaction data
/// </summary>
public class BuyTransactionData : IJsonSerializable
{
	/// <summary>
	/// Each constructor sets exactly one of these two fields, and ToJson serializes whichever one
	/// is set. The JSON therefore carries only itemType and items, with items kept as numbers or
	/// strings.
	/// </summary>
	private readonly BuyTransactionDataWithNumberValues transactionDataWithNumberValues;
	private readonly BuyTransactionDataWithStringValues transactionDataWithStringValues;
	
	public BuyTransactionData(string itemType, int[] items)
	{
		transactionDataWithNumberValues = new BuyTransactionDataWithNumberValues(itemType, items);
	}
	
	public BuyTransactionData(string itemType, string[] items)
	{
		transactionDataWithStringValues = new BuyTransactionDataWithStringValues(itemType, items);
	}

	#region IJsonSerializable implementation
	
	public string ToJson()
	{
		if (transactionDataWithNumberValues != null)
		{
			return JsonFx.Json.JsonWriter.Serialize(transactionDataWithNumberValues);
		}
		else if (transactionDataWithStringValues != null)
		{
			return JsonFx.Json.JsonWriter.Serialize(transactionDataWithStringValues);
		}
		else
		{
			return null;
		}
	}
	
	#endregion

	/// <summary>
	/// The two nested shapes differ only in the element type of items; reportBuyFullHearts, for
	/// example, produces itemType "ticket_slot" with items ["full"].
	/// </summary>
	class BuyTransactionDataWithNumberValues
	{
		public string itemType;
		public int[] items;
		
		public BuyTransactionDataWithNumberValues(string itemType, int[] items)
		{
			this.itemType = itemType;
			this.items = items;
		}
	}
	
	class BuyTransactionDataWithStringValues
	{
		public string itemType;
		public string[] items;
		
		public BuyTransactionDataWithStringValues(string itemType, string[] items)
		{
			this.items = items;
			this.itemType = itemType;
		}
	}
}

/// <summary>
/// facebook purchase data class
/// </summary>
public class FacebookPurchaseData : IJsonSerializable
{
    /// <summary>
    /// Only the signed request goes in the body; the request id is sent in the URL.
    /// </summary>
    public string signedRequest;

    public FacebookPurchaseData(string signedRequest)
    {
        this.signedRequest = signedRequest;
    }

    #region IJsonSerializable implementation

    public string ToJson()
    {
        return JsonFx.Json.JsonWriter.Serialize(this);
    }

    #endregion
}

/// <summary>
/// Google purchase data class
/// </summary>
class GooglePurchaseData : IJsonSerializable
{
	public int userItemId = -1;
	public string productId;
	public string orderId;
	public string purchaseToken;

	public GooglePurchaseData(string productId, string orderId, string purchaseToken)
	{
		this.productId = productId;
		this.orderId = orderId;
		this.purchaseToken = purchaseToken;
	}

	public GooglePurchaseData(int userItemId, string productId, string orderId, string purchaseToken)
	{
		this.userItemId = userItemId;
		this.productId = productId;
		this.orderId = orderId;
		this.purchaseToken = purchaseToken;
	}
#region IJsonSerializable implementation

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this);
	}

#endregion
}

/// <summary>
/// spend gold transaction data
/// </summary>
public class SpendGoldTransactionData : IJsonSerializable
{
	/// <summary>
	/// Sent to the RemoveGold endpoint through GoldTransactionSaver.
	/// </summary>
	public int amount;
	public string reason;

	public SpendGoldTransactionData(int amount, string reason)
	{
		this.amount = amount;
		this.reason = reason;
	}
#region IJsonSerializable implementation

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this);
	}

#endregion
}
