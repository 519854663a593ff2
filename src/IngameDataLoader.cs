/*
 * Loads the board files a level lists and tallies tile names across them in two ways. One tally
 * holds the peak count of each tile or cage name on any single board; the other holds per-board
 * counts of each tile-layer name. LoadBoardData must run before CountTileInstancesAcrossAllBoards,
 * which rebuilds both tallies from scratch. The getters return 0 for unknown names or board
 * indices out of range. The loader is a lazily created singleton, so its data persists between
 * levels until it is reloaded or cleared.
 */
using System.Collections.Generic;

using JsonFx.Json;

using UnityEngine;

public class IngameDataLoader {
	
	private const string FILE_EXT = ".json";

	private List<DCBoardData> boardDataList;
	private Dictionary<string,int> instanceDict;
	private Dictionary<string,int[]> collectibleCountPerBoard;

	private IngameDataLoader() {
		boardDataList = new List<DCBoardData>();
		instanceDict = new Dictionary<string,int>();

 		collectibleCountPerBoard = new Dictionary<string, int[]>();
	}
	
	private static IngameDataLoader SINGLE_INSTANCE = null;
	public static IngameDataLoader GetInstance() {
		if (SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new IngameDataLoader();
		}
		
		return SINGLE_INSTANCE;
	}

	public List<DCBoardData> BoardDataList {
		get{ return boardDataList; }
	}

	/// <summary>
	/// Replaces the list in the level's board order, so board index i is the level's i-th board;
	/// each name gets the .json extension appended.
	/// </summary>
	public void LoadBoardData(RawDCLevelData rawDCLevelData){
		boardDataList.Clear();
		
		List<string> boardsToLoad = rawDCLevelData.boards;
		int listCount = boardsToLoad.Count;
		
		DCBoardData dcBoardData;
		string jsonText = string.Empty;
		
		for (int i = 0; i < listCount; i++) {
			jsonText = FileManager.LoadAppFile ("LevelData/Boards/" + boardsToLoad [i] + FILE_EXT);
			jsonText = jsonText.Trim ();
			
			var settings = new JsonFx.Json.JsonReaderSettings ();
			settings.TypeHintName = "__Type";
			settings.AllowNullValueTypes = true;
			
			var reader = new JsonFx.Json.JsonReader (jsonText);
			dcBoardData = reader.Deserialize<DCBoardData> ();
			boardDataList.Add (dcBoardData);
			
			Debug.Log(dcBoardData.boardName + " added to boardDataList. boardDataList.count: " + boardDataList.Count);
		}

	}

	/// <summary>
	/// Each board is counted into a fresh dictionary and then merged by taking the maximum, so
	/// instanceDict holds the most any one board needs, not the sum. For example, 4 on board 0 and
	/// 6 on board 1 gives 6. Passing the index lets per-board collectible counts land in the right
	/// slot.
	/// </summary>
	public void CountTileInstancesAcrossAllBoards()
	{
		instanceDict.Clear ();
		collectibleCountPerBoard.Clear();
		int index = 0;
		foreach(DCBoardData boardData in boardDataList)
		{
            if (boardData == null)
            {
                Debug.LogError("BoardData is null!");
            }
            
			//temporary dictionary to be used for calculating column and row specific peaks
			Dictionary<string,int> boardDict = new Dictionary<string, int>();
			
			//counts the instance of tiles per board
			//also counts the collectible count per board
			//also updates the boardDict
			ParseBoardTileLayer (boardData, boardDict, index, boardDataList.Count);
			
			//updates the overall instance dictionary
			UpdateMainDictionary (boardDict);
			
			index++;
		}
	}
 
	private void ParseBoardTileLayer (DCBoardData boardData, Dictionary<string,int> boardDict,int boardIndex, int maxBoardCount) {
		// is boardData null?
        if (boardData == null)
        {
            Debug.LogError("BoardData is null for boardIndex " + boardIndex + " with maxBoardCount " + maxBoardCount);
        }

		int height = boardData.boardHeight;
		int width = boardData.boardWidth;

		// Layers are indexed by row first, then column.
		for(int y = 0; y < height; y++)
		{
			for(int x = 0; x < width; x++)
			{
				//update board count
				string protoName = boardData.tileLayer[y][x];
				string cageProto = boardData.cageLayer[y][x];

				//update collectible instances.
				if (collectibleCountPerBoard.ContainsKey(protoName))
				{
					collectibleCountPerBoard[protoName][boardIndex]++;
				}
				else
				{
					// A new name gets an array sized to the board count, so every other board
					// starts at zero. Only tile-layer names are counted per board; cage names go
					// only into the peak tally.
					collectibleCountPerBoard.Add(protoName, new int[maxBoardCount]);
					collectibleCountPerBoard[protoName][boardIndex] = 1;
				}

				//update the local asset dictionaries
				UpdateBoardDictionary(boardDict, protoName);
				UpdateBoardDictionary(boardDict, cageProto);
			}
		}
	} 
		
	private void UpdateBoardDictionary(Dictionary<string,int> boardDict, string instanceName)
	{
		if (boardDict.ContainsKey(instanceName)) {
			int instanceCount = boardDict[instanceName];
			instanceCount+=1;
			boardDict[instanceName] = instanceCount;
		} else {
			boardDict.Add (instanceName, 1);
		}
	}
	
	private void UpdateMainDictionary(Dictionary<string,int> boardDict)
	{
		foreach (KeyValuePair<string, int> boardEntry in boardDict) {
			if (instanceDict.ContainsKey (boardEntry.Key)) {
				// Keeps the largest single-board count seen so far.
				if (boardEntry.Value > instanceDict [boardEntry.Key]) { //if the board local count is greater than the value of this dictionary
					instanceDict [boardEntry.Key] = boardEntry.Value; //update the value
				}
			} else {
				instanceDict.Add (boardEntry.Key, boardEntry.Value); //otherwise add it
			}
		}
		
	}
	
	public int GetInstanceCount(string prefabName)
	{
		if(instanceDict.ContainsKey(prefabName))
		{
			return instanceDict[prefabName];
		}
		return 0;
	}
	 
	/// <summary>
	/// After removal, both collectible getters return 0 for this name until the next recount.
	/// </summary>
	public void RemoveFromCollectible(string name){
		if(collectibleCountPerBoard.ContainsKey(name)){
			collectibleCountPerBoard.Remove(name);
		}
	}
	
	public int GetCollectibleCountAtBoard(string name, int boardIndex)
	{
		if (!collectibleCountPerBoard.ContainsKey (name)) {
			return 0;
		}

		if(boardIndex < 0 || boardIndex >= collectibleCountPerBoard[name].Length) {
			return 0;
		}
		
		return collectibleCountPerBoard [name] [boardIndex];
	}

	/// <summary>
	/// Sums from the given board to the last one. For example, counts of 2, 0, 3 at index 1 give 0
	/// + 3 = 3.
	/// </summary>
	public int GetRemainingCollectiblesFromBoard(string name, int boardIndex)
	{
		if (!collectibleCountPerBoard.ContainsKey (name)) {
			return 0;
		}
		// NOTE: It's possible somewhere that a queries for a board index outside of the board range
		// Let's be safe for now, return 0 if it is outside
		
		if(boardIndex < 0 || boardIndex >= collectibleCountPerBoard[name].Length) {
			return 0;
		}

		int totalRemainingCount = 0;
		for (int i = boardIndex; i < collectibleCountPerBoard[name].Length; i++) {
			totalRemainingCount += collectibleCountPerBoard [name] [i];
		}
		return totalRemainingCount;
	}
	
	public void DebugPrintAllTiles()
	{
		string allTiles = string.Empty;
		
		foreach(KeyValuePair<string,int> pair in instanceDict)
		{
			allTiles+=(pair.Key + ": " + pair.Value +"\n");
		}
	}

	/// <summary>
	/// Clears the boards and the peak counts; per-board collectible counts stay until the next
	/// CountTileInstancesAcrossAllBoards.
	/// </summary>
	public void ClearLoadedData()
	{
		boardDataList.Clear();
		instanceDict.Clear();
	}
}
