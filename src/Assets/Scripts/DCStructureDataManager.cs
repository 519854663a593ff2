/*
 * A lazily created singleton that loads every structure definition and every chapter gate price
 * from app files in its constructor, then answers lookups. Structure loading reads
 * StructureData/StructureList.json as an array of ids, then reads StructureData/<id>.json for each
 * id and keys each record by its own structureId field rather than by the listed id. Gate prices
 * follow the same two-step pattern under LevelData, with GatePriceData.json listing the files.
 * Because both loads run in the constructor, a missing or malformed file surfaces from the first
 * GetInstance call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class DCStructureDataManager {

    /// <summary>
    /// Receives the dictionary key, which is the record's structureId, together with the data for
    /// each structure.
    /// </summary>
    public delegate bool StructureLoopAction(string _id, DCStructureData data);

    #region Singleton
    private static DCStructureDataManager _INSTANCE;

    /// <summary>
    /// Keyed by each record's structureId; Add throws on a duplicate id, which aborts the
    /// constructor before the remaining files are read.
    /// </summary>
    private Dictionary<string, DCStructureData> structureDic;

    private const string STREAMING_ASSETS_PATH = "StructureData";
    private const string FILE_EXT = ".json";
    private DCChapterGatePriceDataList priceDataList;

    private DCStructureDataManager() {
        LoadStructureData();
        LoadGateCostList();
    }

    public static DCStructureDataManager GetInstance() {
        if (_INSTANCE == null) {
            _INSTANCE = new DCStructureDataManager();
        }
        return _INSTANCE;
    }
    #endregion

    public DCStructureData GetStructureData(string pStructureId) {
        // An unknown or null id throws from the indexer; the exception is caught and logged, so
        // callers get null and must check for it.
        try {
            return structureDic[pStructureId];
        } catch (Exception) {
            Debug.LogError(pStructureId + " could not be found!");
        }

        return null;
    }

    private void LoadStructureData() {
        structureDic = new Dictionary<string, DCStructureData>();
        JsonReaderSettings jsonSettings = new JsonReaderSettings();
        jsonSettings.TypeHintName = "__Type";
        jsonSettings.AllowNullValueTypes = true;

        //Finds all structures 
        string jsonString = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" + "StructureList" + FILE_EXT);
        // Trimmed before parsing so whitespace at either end of the file does not reach the
        // reader.
        jsonString = jsonString.Trim();
        JsonReader jsonReader = new JsonReader(jsonString);
        string[] structureIds = jsonReader.Deserialize<string[]>();

        //Through the JSON file reader
        foreach (string pStructureFileId in structureIds) {
            string pStructureFileName = STREAMING_ASSETS_PATH + "/" + pStructureFileId + FILE_EXT;
            string jsonString01 = FileManager.LoadAppFile(pStructureFileName);
            jsonString01 = jsonString01.Trim();
            JsonReader jsonReader01 = new JsonReader(jsonString01);
            DCStructureData structureData = jsonReader01.Deserialize<DCStructureData>();
            structureDic.Add(structureData.structureId, structureData);
        }
    }

    private void LoadGateCostList(){
        // Gate prices are kept as a list and searched linearly by gateId, so duplicate gateIds are
        // allowed and the first entry wins.
        priceDataList = new DCChapterGatePriceDataList();

        string gatePriceFileName = "LevelData/GatePriceData.json";
        string gatePriceJson = FileManager.LoadAppFile(gatePriceFileName);
        gatePriceJson = gatePriceJson.Trim();
        JsonReader gatePriceJsonReader = new JsonReader(gatePriceJson);
        string[] priceIds = gatePriceJsonReader.Deserialize<string[]>();

        foreach (string pricePathId in priceIds) {
            string pFileName = "LevelData/"+ pricePathId + FILE_EXT;
            string jsonString01 = FileManager.LoadAppFile(pFileName);
            jsonString01 = jsonString01.Trim();
            JsonReader jsonReader01 = new JsonReader(jsonString01);
            DCChapterGatePriceData priceData = jsonReader01.Deserialize<DCChapterGatePriceData>();
            priceDataList.Add(priceData);
        }
    }

    /// <summary>
    /// Returns the amount of material to be paid for gate minus the gate.
    /// </summary>
    /// <returns>The resource cost for gate.</returns>
    /// <param name="gateId">Gate identifier.</param>
    /// <param name="resourceType">Resource type.</param>
    public int GetResourceCostForGate(int gateId, ResourceType resourceType) {
        // Returns the first matching gate's cost for the requested resource. The result is -1 for
        // an unknown gateId, and also when resourceType is none of the three handled values,
        // because the switch then falls through and the loop runs to its end.
        for (int i = 0; i < priceDataList.Count; i++) {
            if (gateId == priceDataList[i].gateId) {
               switch (resourceType) {
                   case ResourceType.CoralReef:
                        return priceDataList[i].coralReefCost;
                   case ResourceType.Shell:
                        return priceDataList[i].shellCost;
                   case ResourceType.Pearl:
                        return priceDataList[i].pearlCost;
               }
            }
        }
        return -1;
    }

    /// <summary>
    /// Resets the structure data. (Used for debugging only)
    /// </summary>
    public void ResetStructureData() {
        PlayerProfile.GetInstance().ResetStructures();
    }

    /// <summary>
    /// Returns the amount of gold needed for that gate.
    /// </summary>
    /// <returns>The gold cost for gate.</returns>
    /// <param name="gateId">Gate identifier.</param>
    public int GetGoldCostForGate(int gateId) {
        // Linear search; -1 means no entry has this gateId, so callers must check for it before
        // treating the result as a cost.
        for (int i = 0; i < priceDataList.Count; i++) {
            if (gateId == priceDataList[i].gateId) {
                return priceDataList[i].goldCost;
            }
        }
        return -1;
    }

    /// <summary>
    /// Used as a foreach loop. Exits when action returns true.
    /// </summary>
    /// <param name="action">Action invoked for each structure.</param>
    public void ForEach(StructureLoopAction action) {
        if (action == null) {
            return;
        }

        // Runs in the dictionary's enumeration order, which is not guaranteed to follow the order
        // of StructureList.
        foreach (KeyValuePair<string, DCStructureData> kvp in this.structureDic) {
            bool result = action.Invoke(kvp.Key, kvp.Value);
            if (result) {
                break;
            }
        }
    }

}
