/*
 * Counts collected objectives per ObjectiveId on top of the base game stats, plus a flag set when
 * shuffling reached its limit. Objectives are addressed by enum name or by that name's position in
 * the enum's declared order. The constructor sizes the counters to the name count, and ResetDCStat
 * zeroes them, clears the flag and calls the base Reset.
 */
using System;
using System.Collections.Generic;
using ObjectiveId = Object_LevelGoalData.ObjectiveId;

public class DiggyCubesGameStats : GameStats {

    private bool noValidMoves = false;

    /// <summary>
    /// Enum names in declaration order; position i here is the index into objectivesCollected, and
    /// both have the same length.
    /// </summary>
    private List<string> tileIDType;
    private int[] objectivesCollected;

    public bool NoValidMoves
    {
        get {
            return noValidMoves;
        }
    }

    public DiggyCubesGameStats()
    {
        //get all names for each target object
        tileIDType = new List<string>(Enum.GetNames(typeof(ObjectiveId)));
        for (int i = 0; i < tileIDType.Count; i++)
        {
            tileIDType[i] = tileIDType[i];
        }

        //create total array based on number of values
        objectivesCollected = new int[tileIDType.Count];
        
        ResetDCStat();
    }
    
    public void ReachedMaxShuffle()
    {
        noValidMoves = true;
    }
    
    public void ResetDCStat()
    {
        for (int i = 0; i < objectivesCollected.Length; ++i)
        {
            objectivesCollected[i] = 0;
        }
        
        noValidMoves = false;
        Reset();
    }

    public void TrackTileObjectives(string objectiveName, int count)
    {
        int index = tileIDType.IndexOf(objectiveName);
        // Unknown names are ignored silently here, unlike GetObjectiveStat, which logs them.
        if (index == -1) return;

        TrackTileObjectives(index, count);
    }

    public void TrackTileObjectives(int index, int count)
    {
        if (index < 0 || index >= objectivesCollected.Length) return;

        objectivesCollected[index] += count;
    }
    
    public int GetObjectiveStat(string tileName)
    {
		int index = tileIDType.IndexOf(tileName);
		// An unknown name logs an error and returns -1, while the index overload returns 0 for an
		// out-of-range index.
		if (index == -1)
        {
            UnityEngine.Debug.LogError("The objective "+ tileName + " could not be found.");
            return -1;
        }

        return GetObjectiveStat(index);
	}
    
    public int GetObjectiveStat(int index)
    {
        if (index < 0 || index >= objectivesCollected.Length) return 0;

        return objectivesCollected[index];
    }

}
