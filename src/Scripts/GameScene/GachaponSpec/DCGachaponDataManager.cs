/*
 * Singleton that loads every gachapon's data once and serves it by id. The first GetInstance call
 * reads GachaponList.json as an array of ids, then loads and deserializes each id's own file into
 * a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

using JsonFx.Json;

public class DCGachaponDataManager
{
	private static string STREAMING_ASSETS_PATH = "GachaponData";
	private static string FILE_EXT = ".json";
	
	private static DCGachaponDataManager _INSTANCE;

	private Dictionary<string, DCGachaponData> gachDataListing;
	
	private DCGachaponDataManager()
	{
		LoadGachaponDataFromStreamingAssets();
	}

	public static DCGachaponDataManager GetInstance()
	{
		if (_INSTANCE == null)
		{
			_INSTANCE = new DCGachaponDataManager();
		}

		return _INSTANCE;
	}

	public DCGachaponData GetGachaponData(string pGachaponId)
	{
		try
		{
			// A missing id raises KeyNotFoundException, caught below, which logs the error and
			// returns null, so callers must check the result.
			return gachDataListing[pGachaponId];
		}
		catch(System.Exception)
		{
			Debug.LogError(pGachaponId + " could not be found!");
		}

		return null;
	}

	public int GachaponCount
	{
		get
		{
			return gachDataListing.Keys.Count;
		}
	}

	public string[] GetGachaponIds()
	{
		string[] keys = new string[GachaponCount];
		
		// Ids come back in the dictionary's enumeration order, which need not match the list file.
		gachDataListing.Keys.CopyTo(keys, 0);

		return keys;
	}
	
	
	private void LoadGachaponDataFromStreamingAssets()
	{
		gachDataListing = new Dictionary<string, DCGachaponData>();

		JsonReaderSettings jsonSettings = new JsonReaderSettings();
		jsonSettings.TypeHintName = "__Type";
		jsonSettings.AllowNullValueTypes = true;

		string strData = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/GachaponList" + FILE_EXT);
		strData = strData.Trim();
		
		JsonReader jsonReader = new JsonReader(strData);
		
		string[] gachaponIds = jsonReader.Deserialize<string[]>();
		
		foreach(string id in gachaponIds)
		{
			string strGData = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" + id + FILE_EXT);
			strGData = strGData.Trim();
			
			JsonReader gachReader = new JsonReader(strGData);
			
			DCGachaponData gachData = gachReader.Deserialize<DCGachaponData>();
			// Keyed by the gachaponId inside each file, not by the id in the list; two files with
			// the same gachaponId make Add throw and stop the load.
			gachDataListing.Add(gachData.gachaponId, gachData);
		}
	}
	
}
