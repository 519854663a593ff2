/*
 * Defines the player's saved record and plugs it into a data-center module that syncs in both
 * directions. The model supplies defaults, and the module stores a replacement through SetData,
 * which turns empty arrays into null before saving, so readers must accept null arrays. When a
 * local and a remote copy both exist, the merger keeps whichever has the later round-trip
 * timestamp.
 */
using System;
using System.Globalization;

using UnityEngine;

using NorneRel.Data;

using JsonFx.Json;


public class DCPlayerSaveData: IUserData {
	public string [] equippedPubs;
	public DCPubInventorySaveData [] pubInventory;
	public DCStructureSaveData [] structureSaveData;
	public string [] redeemedMysteryBoxes;
	public int pearls;
	public int extraPUBSlot;
	public int maxMana = 4;
	public string timeStamp = string.Empty;

	public DCPlayerSaveData(){}
	
	public void GenerateDefaultData()
	{
		structureSaveData = new DCStructureSaveData[0];
		equippedPubs 	 = new string[0];
		pubInventory 	 = new DCPubInventorySaveData[0];
		redeemedMysteryBoxes = new string[0];
		pearls = 0;
		maxMana = 4;
		extraPUBSlot = 0;

		// The round-trip "O" format is the one ProcessMerge parses exactly, so any other format
		// there throws a FormatException.
		timeStamp = DateTime.Now.ToString("O");
	}
}

[System.Serializable]
public class DCPubInventorySaveData{
	public string pubId;
	/// <summary>
	/// The parameterless constructor leaves the level at -1, while constructing with an id starts
	/// it at 1.
	/// </summary>
	public int pubLevel=-1;
	public string upgradeEndDate = string.Empty;
	public bool isAvailable = true; 
	
	public DCPubInventorySaveData(){
		pubId = string.Empty;
		pubLevel = -1;
	}
	
	public DCPubInventorySaveData(string pPubId){
		pubId = pPubId;
		pubLevel = 1;
		upgradeEndDate = string.Empty;
		isAvailable = true;
	}
}

[System.Serializable]
public class DCStructureSaveData{
	public bool isBuilt;
	public string structureId = string.Empty;
	public string buildEndDate = string.Empty;
}

public class PlayerSaveDataModule : DataModuleAbstract<DCPlayerSaveData> {
	public const string ID = "DCPlayerSaveData";

	public PlayerSaveDataModule(IDataCenter dataCenter)
	: base(dataCenter, new DCPlayerSaveDataModel(), new DCPlayerSaveDataMerger(dataCenter, ID), SyncMode.BOTH, null) { }
	
	public override string GetID() {
		return ID;
	}

	public void SetData(DCPlayerSaveData data){
		Data = data;
		// Data already references this object, so clearing its empty arrays here also changes what
		// is stored; null and non-empty arrays are kept as they are.
		if(data.pubInventory!=null && data.pubInventory.Length<1)data.pubInventory=null;
		if(data.structureSaveData!=null && data.structureSaveData.Length<1)data.structureSaveData=null;
		if(data.equippedPubs!=null && data.equippedPubs.Length<1)data.equippedPubs=null;
		if(data.redeemedMysteryBoxes!=null && data.redeemedMysteryBoxes.Length<1)data.redeemedMysteryBoxes=null;

		Save();
	}
}


public class DCPlayerSaveDataModel : DataModelAbstract<DCPlayerSaveData> {
	public DCPlayerSaveDataModel() {}
	
	public override void GenerateDefaultData() {
		Data = new DCPlayerSaveData();
		Data.GenerateDefaultData();
	}
}

public class DCPlayerSaveDataMerger : DataMergerAbstract<DCPlayerSaveData> {

	public DCPlayerSaveDataMerger(IDataCenter dataCenter, string rootName) : base(dataCenter, rootName) { }
	
	/// <summary>
	/// If one side is missing, the other is returned. A blank timestamp is set to now, which makes
	/// that side count as newest; ties keep local. For example, local 10:00 and remote 11:00
	/// returns remote.
	/// </summary>
	protected override DCPlayerSaveData ProcessMerge(DCPlayerSaveData localValue, DCPlayerSaveData remoteValue) {
		if (localValue == null) return remoteValue;
		if (remoteValue == null) return localValue;
		
		DateTime t = DateTime.Now;
		string defaultTimestamp = t.ToString("O"); // "O" is the ISO 8601 round-trip format
		
		if(string.IsNullOrEmpty(localValue.timeStamp))	localValue.timeStamp = defaultTimestamp;
		if(string.IsNullOrEmpty(remoteValue.timeStamp))	remoteValue.timeStamp = defaultTimestamp;
		

		DateTime localtimelogin = DateTime.ParseExact(localValue.timeStamp, "O", CultureInfo.InvariantCulture);
		DateTime remoteTimelogin = DateTime.ParseExact(remoteValue.timeStamp, "O", CultureInfo.InvariantCulture);


		if (localtimelogin.CompareTo(remoteTimelogin)<0) {
			return remoteValue;
		} else {
			return localValue;
		}
	}
} 
