/*
 * Fetches the player's game progress from the backend with a GET request and turns the JSON body
 * into a PlayerProgress. loadFromServer stores the callback in a field and sends the request.
 * backendCallback later converts the levels, chapters and charms and passes the result to that
 * callback, or passes null when the request fails or the body cannot be read. Only one callback is
 * held, so a second load started before the first answers replaces it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;

public class PlayerProgressLoader
{
    internal class LevelDataJSON
    {
        public int levelID;
        public int score;
    }

    internal class ChapterDataJSON
    {
        public int levelID;
        public string status;
        public string[] friends;
        public int boughtMapPieces;
    }

    internal class GameProgressJSON
    {
        public string[] charms;
        public LevelDataJSON[] levelData;
        public ChapterDataJSON[] chapterData;
    }

    private IBackendHandler backendHandler;
    private Action<PlayerProgress> callback;

    public string ServerCallURL
    {
        get;
        private set;
    }

    public PlayerProgressLoader(IBackendHandler backendHandler) 
    {
        this.backendHandler = backendHandler;
        // The URL is fixed at construction, using the handler's user id at that moment.
        ServerCallURL = string.Format(BackendURL.GameProgress, backendHandler.GetUserID());
    }

    public void loadFromServer(Action<PlayerProgress> callback)
    {
        this.callback = callback;
        backendHandler.MakeBackendRequest(ServerCallURL, backendCallback, null, IWWW2_HttpMethod.GET);
    }

    private void backendCallback(BackendResult backendResult)
    {
        try
        {
            if (backendResult.Success)
            {
                GameProgressJSON gameProgressJSON = JsonReader.Deserialize<GameProgressJSON>(backendResult.Body);

                PlayerProgress pp = new PlayerProgress();

                int maxLevelReached = 0;
                // If the levelData, chapterData or charms array is missing, the loop over it
                // throws and the load is handled as a failure.
                foreach (LevelDataJSON levelData in gameProgressJSON.levelData)
                {
                    LevelProgressData progress = new LevelProgressData(levelData.levelID, levelData.score, 0);
                    pp.AddLevelProgressData(progress);
                    // Tracks the highest level id seen: ids 3, 7 and 5 give 7, and an empty array
                    // leaves 0.
                    if (levelData.levelID > maxLevelReached)
                    {
                        maxLevelReached = levelData.levelID;
                    }
                }

                foreach (ChapterDataJSON chapterData in gameProgressJSON.chapterData)
                {
                    GateProgressData gpd = new GateProgressData();
                    gpd.GateId = chapterData.levelID;
                    gpd.BoughtMapPieces = chapterData.boughtMapPieces;
                    // A null friends array also throws here and fails the whole load.
                    gpd.FriendList = chapterData.friends.ToList();
                    pp.AllGateData.Add(gpd);
                }

                pp.PermanentBoosterList = new List<string>();
                foreach (string charm in gameProgressJSON.charms)
                {
                    // Removes every occurrence of _124 and drops duplicates, so x_124 and x both
                    // become a single x.
                    string boosterId = charm.Replace("_124", string.Empty);
                    if (!pp.PermanentBoosterList.Contains(boosterId))
                    {
                        pp.PermanentBoosterList.Add(boosterId);
                    }
                }

                pp.LastLevelUnlocked = maxLevelReached;

                // This call sits inside the try, so an exception thrown by the callback is logged
                // and then followed by a second call with null.
                callback(pp);
                return;
            }           
        } 
        catch (Exception e)
        {
            Debug.LogError("Bad player progress data! Deserialization failed : " + e.ToString() + " trace " + e.StackTrace);
        }

        callback(null);
    }
}
