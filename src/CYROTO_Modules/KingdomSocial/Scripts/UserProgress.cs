/*
 * Holds one user's saved data: an item record for hearts, gold and a timestamp, per-level and
 * per-gate progress, and permanent boosters. UserProgress converts in both directions with
 * PlayerProgress. GenerateFromPlayerProgress rebuilds the level and gate lists from a
 * PlayerProgress and marks every entry unlocked. ConvertToPlayerProgress does the reverse and
 * derives LastLevelUnlocked as the highest unlocked level id. Gate friend lists are copied with
 * ToList both ways, so the two objects never share a list instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class UserItem : IUserData 
{ 
    public int Hearts;
    public int Gold;
    public bool IsJustPassLevel;
    public DateTime MostRecentTimeStamp;

    /// <summary>
    /// A new user starts with 5 hearts and no gold, and the timestamp is the local time at
    /// construction.
    /// </summary>
    public UserItem()
    {
        Hearts = 5;
        Gold = 0;
        IsJustPassLevel = false;
        MostRecentTimeStamp = DateTime.Now;

    }


    /// <summary>
    /// Copies each field from the given item; a null argument throws NullReferenceException on the
    /// first read.
    /// </summary>
    public void Copy(UserItem userItem)
    {
        Hearts = userItem.Hearts;
        Gold = userItem.Gold;
        IsJustPassLevel = userItem.IsJustPassLevel;
        MostRecentTimeStamp = userItem.MostRecentTimeStamp;
    }

    #region IUserData Members

    public void GenerateDefaultData()
    {
        //does nothing for now
    }

    #endregion
}

public class UserNode
{
    public int NodeId;
    public bool Unlocked;

}

public class UserLevel : UserNode
{
    public int HighScore;
    public int PlayCount;

    public UserLevel()
    {
        NodeId = 0;
        Unlocked = false;
        HighScore = 0;
        PlayCount = 0;
    }

    /// <summary>
    /// The level id is stored as NodeId, and the high score and play count start at zero.
    /// </summary>
    public UserLevel(int levelId, bool unlocked)
    {
        NodeId = levelId;
        Unlocked = unlocked;
        HighScore = 0;
        PlayCount = 0;
    }

    public UserLevel(int levelId, bool unlocked, int highScore, int playCount)
    {
        NodeId = levelId;
        Unlocked = unlocked;
        HighScore = highScore;
        PlayCount = playCount;
    }

}

public class UserGate : UserNode
{
    public List<string> FriendMapPieceList;
    public int BoughtMapPieces;

    public UserGate()
    {
        NodeId = 0;
        Unlocked = false;
        FriendMapPieceList = new List<string>();
    }

    /// <summary>
    /// BoughtMapPieces is not assigned here, so it keeps the int default of 0.
    /// </summary>
    public UserGate(int gateId, bool unlocked)
    {
        NodeId = gateId;
        Unlocked = unlocked;
        FriendMapPieceList = new List<string>();

    }

    /// <summary>
    /// Appends without checking, so the same friend id can appear more than once.
    /// </summary>
    public void AddMapPiece(string friendId)
    {
        FriendMapPieceList.Add(friendId);
    }

    /// <summary>
    /// Adds to the running total: buying 3 and then 2 leaves 5.
    /// </summary>
    public void BuyMapPieces(int mapPieces)
    {
        BoughtMapPieces += mapPieces;
    }


}

public class UserProgress : IUserData
{
    

    public List<UserLevel> UserLevelList;
    public List<UserGate> UserGateList;
    public List<String> PermanentBoosterList;

    public UserProgress()
    {
        UserLevelList = new List<UserLevel>();
        UserGateList = new List<UserGate>();
        PermanentBoosterList = new List<string>();
       

    }


    #region IUserData Members

    public void GenerateDefaultData()
    {
        // Default progress is a single unlocked entry for level 1.
        UserLevelList.Add(new UserLevel(1, true));
       
    }

    #endregion

    #region Player Progress related functions

    /// <summary>
    /// helper entry point for NewPlayerLogic
    /// </summary>
    /// <param name="playerProgress"></param>
    public void GenerateFromPlayerProgress(PlayerProgress playerProgress)
    {
        // A null input leaves the current lists unchanged.
        if (playerProgress == null)
            return;

        UserLevelList = new List<UserLevel>();
        foreach (KeyValuePair<int, LevelProgressData> localLevelProgressPair in playerProgress.AllLevelsData)
        {
            // Every level present in AllLevelsData is treated as unlocked, and its Score becomes
            // HighScore.
            UserLevel userLevel = new UserLevel(localLevelProgressPair.Key, true, localLevelProgressPair.Value.Score, localLevelProgressPair.Value.PlayCount);
            UserLevelList.Add(userLevel);
        }

        UserGateList = new List<UserGate>();
        foreach (GateProgressData localGateProgressData in playerProgress.AllGateData)
        {
            UserGate userGate = new UserGate(localGateProgressData.GateId, true);
            userGate.BoughtMapPieces = localGateProgressData.BoughtMapPieces;
            userGate.FriendMapPieceList = localGateProgressData.FriendList.ToList<string>();
            UserGateList.Add(userGate);
        }

        //Add Currently Active Level to userProgress even if score is zero

        if (!UserLevelList.Exists(m=>m.NodeId == playerProgress.LastLevelUnlocked))
        {
            // Ensures the current level exists even without a score: with levels 1–4 recorded and
            // LastLevelUnlocked 5, level 5 is added with 0 score and 0 plays.
            UserLevel userLevel = new UserLevel(playerProgress.LastLevelUnlocked, true, 0, 0);
            UserLevelList.Add(userLevel);
        }

        // Merges into the existing list rather than replacing it, so earlier boosters stay and
        // duplicates are skipped.
        foreach (string boosterString in playerProgress.PermanentBoosterList)
        {
            if(!PermanentBoosterList.Contains(boosterString))
                PermanentBoosterList.Add(boosterString);
        }


    }

    public PlayerProgress ConvertToPlayerProgress()
    {
        PlayerProgress localProgress = new PlayerProgress();

        // Starts at 0, so LastLevelUnlocked becomes 0 when no level is unlocked.
        int highestLevelId = 0;

        foreach (UserLevel userLevel in UserLevelList)
        {
            // Locked levels are exported too; only the LastLevelUnlocked calculation filters on
            // Unlocked.
            localProgress.AddLevelProgressData(new LevelProgressData(userLevel.NodeId, userLevel.HighScore, userLevel.PlayCount));


            // With levels 1, 2 and 3 unlocked and level 4 locked, the result is 3.
            if (userLevel.Unlocked == true
                && userLevel.NodeId > highestLevelId)
            {
                highestLevelId = userLevel.NodeId;
            }
        }

        localProgress.LastLevelUnlocked = highestLevelId;

        foreach (UserGate userGate in UserGateList)
        {
            GateProgressData gateProgressData = new GateProgressData();
            gateProgressData.GateId = userGate.NodeId;
            gateProgressData.BoughtMapPieces = userGate.BoughtMapPieces;
            gateProgressData.FriendList = userGate.FriendMapPieceList.ToList<string>();
            localProgress.AllGateData.Add(gateProgressData);
        }

        // Boosters are copied as they are, with no duplicate check on this side.
        localProgress.PermanentBoosterList.AddRange(PermanentBoosterList);

        return localProgress;
    }

    /// <summary>
    /// Ids strictly above 10000 count as gate levels, so 10000 itself does not.
    /// </summary>
    public static bool IsGateLevel(int levelId)
    {
        //Magic number for now
        return levelId > 10000;
    }

    #endregion
}
