/*
 * Queue of gift add and use transactions, serialized as JSON for the backend and stored as local
 * user data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using JsonFx.Json;

public class GiftTransactionList : IJsonSerializable, IUserData 
{
	public List<GiftTransaction> addGifts;
	public List<GiftTransaction> useGifts;

	/// <summary>
	/// Both lists must be set, by GenerateDefaultData or by a load, before this or any other member
	/// is used.
	/// </summary>
	public bool IsEmpty 
	{
		get { return this.addGifts.Count==0 && this.useGifts.Count==0;}
	}

	 public string ToJson() 
	 {
	 	var jsonString = JsonWriter.Serialize(this);   
            return jsonString;
     }
	
	public void GenerateDefaultData() 
	{
		this.addGifts = new List<GiftTransaction>();
		this.useGifts = new List<GiftTransaction>();
	}

	/// <summary>
	/// Appends the other list's entries after this one's, keeping duplicates; the other list is not
	/// changed.
	/// </summary>
	public void MergeWith(GiftTransactionList oldGiftTransection) 
	{
		this.addGifts.AddRange(oldGiftTransection.addGifts);
		this.useGifts.AddRange(oldGiftTransection.useGifts);
	}

	public void CreateAddGift(string giftType,int? levelId = null)
	{
		var gift = new GiftTransaction
		{
			giftType = giftType,
			levelNumber = levelId
		};
		
		this.addGifts.Add(gift);
	}
	public void CreateUseGift(string giftType,int? levelId = null)
	{
		var gift = new GiftTransaction
		{
			giftType = giftType,
			levelNumber = levelId
		};
		
		this.useGifts.Add(gift);
	}
}
public class GiftTransaction
{
	[XmlAttribute]
	public int? levelNumber;
	[XmlAttribute]
	public string giftType;
}
