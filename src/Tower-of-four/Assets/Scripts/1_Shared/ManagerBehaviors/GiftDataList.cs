/*
 * The player's gift stock, with one entry per gift type and level pair; the fields are marked as
 * XML attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GiftDataList : List<GiftData>, IUserData
{
	public void GenerateDefaultData() 
	{
		this.Clear();
	}

	/// <summary>
	/// Adds each old entry's quantity to the entry with the same type and level. When no entry
	/// matches, the old entry itself is appended.
	/// </summary>
	public void MergeWith(GiftDataList old) 
	{
		foreach(GiftData gift in old)
		{
			GiftData temp = this.Find(r=>r.GiftType == gift.GiftType && r.LevelId == gift.LevelId);
			if(temp != null)
			{
				temp.Quantity += gift.Quantity;
			}
			else 
			{
				this.Add(gift);	
			}
		}
	}
}

public class GiftData
{
	[XmlAttribute]
	public string GiftType;
	[XmlAttribute]
	public int? LevelId;
	[XmlAttribute]
	public  int Quantity;
}
