/*
 * Serializable string-to-int pairs in parallel lists, read and written through a string indexer
 * that throws for an absent key.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
[JsonFx.Json.JsonName("DummyJsonSubclassSerializable")]
public class DummyJsonSubclassSerializable
{
	public List<string> keys = new List<string>();
	public List<int> values = new List<int>();

	public int this[String pKey] 
	{
		get {return values[keys.IndexOf(pKey)];} 
		set {values[keys.IndexOf(pKey)] = value;}
	}
}
