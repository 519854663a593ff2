/*
 * Serializable string-to-int map kept as two public parallel lists, where keys[i] pairs with
 * values[i]; lookups scan the key list linearly.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
[JsonFx.Json.JsonName("DCSerializableStringIntDictionary")]
public class DCSerializableStringIntDictionary
{
	public List<string> keys = new List<string>();
	public List<int> values = new List<int>();

	public List<string> Keys
	{
		get {
			return keys;
		}
	}

	public bool ContainsKey(string pKey)
	{
		return keys.Contains(pKey);
	}

	public void Add(string pKey, int pValue)
	{
		if (ContainsKey(pKey))
		{
			throw new ArgumentException("Dictionary already contains key", pKey.ToString());
		}

		keys.Add(pKey);
		values.Add(pValue);
	}


	/// <summary>
	/// A missing key gives IndexOf -1, so Get and Set throw ArgumentOutOfRangeException.
	/// </summary>
	public int Get(string pKey)
	{
		return values[keys.IndexOf(pKey)];
	}

	public void Set(string pKey, int value)
	{
		values[keys.IndexOf(pKey)] = value;
	}

	public void Clear()
	{
		keys.Clear();
		values.Clear();
	}
}
