/*
 * Describes one level as loaded from JSON, with a list type holding many of them. It carries score
 * thresholds, the constraint type and value, the board names, switches for each bomb kind, cube
 * drop weights and goals, rescue, litter and boss options, objective goals, and background and
 * music names. All of these are plain public fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class DCLevelListing : List<RawDCLevelData>
{
    
}

[Serializable]
[JsonName("RawDCLevelData")]
public class RawDCLevelData
{
    public int numericalID = 0;
    public string levelName;
    public string loadingMessage;
    public List<string> boards;
    public int scoreBronze = 0;
    public int scoreSilver = 0;
    public int scoreGold = 0;
    public int constraintsValue = 0;
    public LevelConstraint constraintType;
    public bool isBombEnabled = false;
    public bool isSwapEnabled = false;
    
    /// <summary>
    /// Every special bomb kind defaults to enabled, whereas isBombEnabled, isSwapEnabled and
    /// isBoosterEnabled default to false.
    /// </summary>
    public bool isChargedBombEnabled = true;
    public bool isLineBombEnabled = true;
    public bool isAreaBombEnabled = true;
    public bool isColorBombEnabled = true;
    public bool isCrossBombEnabled = true;
    public bool isTripleLineBombEnabled = true;
    public bool isDoubleAreaBombEnabled = true;
    public bool isColoredLineBombEnabled = true;
    public bool isColoredAreaBombEnabled = true;
    public bool isSuperBombEnabled = true;
    
    /// <summary>
    /// Integer lists for cube drop weights and cube goals; neither is initialized here, so both
    /// stay null unless the data supplies them.
    /// </summary>
    public List<int> cubesDropRateWeights;
    public List<int> cubesGoals;
    public bool rescue = false;
    public string petToRescue = string.Empty;
    public bool isLitter = false;
    public DCSerializableStringIntDictionary objectiveGoals;
    
    public bool isBossBattle = false;
    public string levelObjectiveMessage = string.Empty;
    public bool isBoosterEnabled = false;
    
    public string bgSpriteName;
    public string bgmName;
    public RawDCLevelData()
    {
        
    }
}
