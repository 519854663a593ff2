/*
 * Loads mystery box definitions from JSON app files into a dictionary keyed by box id, and serves
 * them through one lazily created instance. The first GetInstance call builds that instance. Its
 * constructor reads an index file of box file names, then each box file in turn, so all boxes are
 * in memory before any lookup. Lookups, the reset of redeem flags in PlayerProfile and the ForEach
 * walk all read that same dictionary.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

[Serializable]
[JsonName("DCMysteryBoxData")]
public class DCMysteryBoxData {
	public string	boxId = string.Empty;

	public int		unlockingLevel;

	public int		goldReward;

	public int		coralReefReward;

	public int		shellReward;

	public int		pearlReward;

	public string	gachaponReward = string.Empty;
}

public class DCMysteryBoxList : List<DCMysteryBoxData> {}

public class DCMysteryBoxDataManager {
	/// <summary>
	/// Created on the first GetInstance call and returned on every later call.
	/// </summary>
	private static DCMysteryBoxDataManager _INSTANCE;

	public delegate bool	BoxLoopAction(string _id, DCMysteryBoxData data);

	private static string										STREAMING_ASSETS_PATH = "MysteryBoxData";

	private static string										FILE_EXT = ".json";

	private Dictionary<string, DCMysteryBoxData>				mysteryBoxDic;

	public static DCMysteryBoxDataManager GetInstance() {
		if(_INSTANCE == null) {
			_INSTANCE = new DCMysteryBoxDataManager();
		}
		return _INSTANCE;
	}

	private DCMysteryBoxDataManager() {
		LoadMysteryBoxData();
	}

	/// <summary>
	/// A missing id makes the dictionary throw. The exception is caught here, logged and turned
	/// into a null return, so callers must check for null.
	/// </summary>
	public DCMysteryBoxData GetMysteryBoxData(string mysteryBoxId) {
		try {
			return mysteryBoxDic[mysteryBoxId];
		}
		catch (Exception) {
			Debug.LogError("The box " + mysteryBoxId + " could not be found!");
		}
		return null;
	}

	/// <summary>
	/// Clears the PlayerProfile redeem flag for every loaded box id.
	/// </summary>
	public void ResetMysteryBoxData() {
		foreach(string boxId in mysteryBoxDic.Keys) {
			PlayerProfile.GetInstance().SetMysteryBoxRedeem(boxId, false);
		}
	}

	#region Json
	private void LoadMysteryBoxData() {
		mysteryBoxDic = new Dictionary<string, DCMysteryBoxData>();

		JsonReaderSettings jSetting	= new JsonReaderSettings();
		jSetting.TypeHintName			= "__Type";
		jSetting.AllowNullValueTypes	= true;

		// The index file holds a JSON array of file names, each resolved under the same folder
		// with the .json extension. For example, an entry box01 loads MysteryBoxData/box01.json.
		string boxList = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" + "MysteryBoxList" + FILE_EXT);

		boxList = boxList.Trim();
		JsonReader jReader = new JsonReader(boxList);

		string[] boxes = jReader.Deserialize<string[]>();

		foreach(string boxFile in boxes) {
			string boxData = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" + boxFile + FILE_EXT);

			boxData = boxData.Trim();
			jReader = new JsonReader(boxData);
			DCMysteryBoxData mBoxData = jReader.Deserialize<DCMysteryBoxData>();

			// Dictionary.Add throws on a repeated key, so two box files sharing a boxId stop the
			// load at the second one.
			mysteryBoxDic.Add(mBoxData.boxId, mBoxData);
		}
	}
	#endregion

	//
	// Method that will be called on every entry of Mysterybox dictionary
	//
	// @param  Returns boolean	True to break the loop, otherwise False
	public void ForEach(BoxLoopAction action)
	{
		if (action == null) {
			return;
		}

		// The walk stops at the first action call that returns true. Otherwise it visits every box
		// once.
		foreach (KeyValuePair<string, DCMysteryBoxData> item in mysteryBoxDic) {
			bool ret = action(item.Key, item.Value);
			if (ret == true) {
				break;
			}
		}
	}
}
