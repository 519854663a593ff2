using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

/// <summary>
/// player's level progress: kept locally, merged with the server's copy and sent back to it
/// </summary>
public class PlayerProgressStore : IPlayerProgressStore
{
    private class GameProgressBody : IJsonSerializable
    {
        private readonly PlayerProgressLoader.GameProgressJSON progressJSON;

        public GameProgressBody(PlayerProgressLoader.GameProgressJSON progressJSON)
        {
            this.progressJSON = progressJSON;
        }

        public string ToJson()
        {
            return JsonWriter.Serialize(progressJSON);
        }
    }

    private readonly ILocalStorage localStorage;
    private readonly IBackendHandler backendHandler;
    private readonly bool saveLocally;
    private PlayerProgress playerProgress;

    public PlayerProgressStore(ILocalStorage localStorage, IBackendHandler backendHandler, bool syncWithServer, bool saveLocally)
    {
        this.localStorage = localStorage;
        this.backendHandler = backendHandler;
        this.saveLocally = saveLocally;

        if (saveLocally)
        {
            playerProgress = localStorage.LoadUserData<PlayerProgress>();
        }
        else
        {
            playerProgress = new PlayerProgress();
            playerProgress.GenerateDefaultData();
        }

        if (syncWithServer)
        {
            syncWithServerProgress(null);
        }
    }

    public PlayerProgress GetPlayerProgress()
    {
        return playerProgress;
    }

    public ILocalStorage GetLocalStorage()
    {
        return localStorage;
    }

    /// <summary>
    /// merges the progress another account kept on this device, then the server's
    /// </summary>
    public void MergePlayerProgress(ILocalStorage previousLocalStorage, Action<bool> callback)
    {
        if (previousLocalStorage != null && previousLocalStorage != localStorage)
        {
            PlayerProgress previousProgress = previousLocalStorage.LoadUserData<PlayerProgress>(null, false);
            if (previousProgress != null)
            {
                mergeInto(playerProgress, previousProgress);
                PlayerProgress emptyProgress = new PlayerProgress();
                emptyProgress.GenerateDefaultData();
                previousLocalStorage.SaveUserData(emptyProgress);
            }
        }

        save();
        syncWithServerProgress(callback);
    }

    public void UnlockLevel(int levelId)
    {
        if (UserProgress.IsGateLevel(levelId))
        {
            if (!playerProgress.AllGateData.Exists(g => g.GateId == levelId))
            {
                GateProgressData gateProgressData = new GateProgressData();
                gateProgressData.GateId = levelId;
                playerProgress.AllGateData.Add(gateProgressData);
            }
        }
        else if (levelId > playerProgress.LastLevelUnlocked)
        {
            playerProgress.LastLevelUnlocked = levelId;
        }

        saveAndSend();
    }

    public void SetLevelScore(int levelId, int score)
    {
        LevelProgressData levelProgressData = getLevelProgressData(levelId);
        if (score > levelProgressData.Score)
        {
            levelProgressData.Score = score;
        }

        saveAndSend();
    }

    public void IncreasePlayCount(int levelId)
    {
        getLevelProgressData(levelId).PlayCount++;
        save();
    }

    public void AddPermanentBooster(string boosterName)
    {
        if (!playerProgress.PermanentBoosterList.Contains(boosterName))
        {
            playerProgress.PermanentBoosterList.Add(boosterName);
        }

        saveAndSend();
    }

    public void Reset()
    {
        playerProgress = new PlayerProgress();
        playerProgress.GenerateDefaultData();
        save();
    }

    private LevelProgressData getLevelProgressData(int levelId)
    {
        LevelProgressData levelProgressData;
        if (!playerProgress.AllLevelsData.TryGetValue(levelId, out levelProgressData))
        {
            levelProgressData = new LevelProgressData(levelId, 0, 0);
            playerProgress.AddLevelProgressData(levelProgressData);
        }
        return levelProgressData;
    }

    private void syncWithServerProgress(Action<bool> callback)
    {
        if (backendHandler == null)
        {
            if (callback != null)
            {
                callback(true);
            }
            return;
        }

        new PlayerProgressLoader(backendHandler).loadFromServer(serverProgress => {
            if (serverProgress != null)
            {
                bool serverIsBehind = mergeInto(playerProgress, serverProgress);
                save();
                if (serverIsBehind)
                {
                    sendToServer();
                }
            }

            if (callback != null)
            {
                callback(true);
            }
        });
    }

    // Merges other into target keeping the furthest of both; true when target had something other lacked
    private static bool mergeInto(PlayerProgress target, PlayerProgress other)
    {
        bool targetIsAhead = target.LastLevelUnlocked > other.LastLevelUnlocked;
        target.LastLevelUnlocked = Math.Max(target.LastLevelUnlocked, other.LastLevelUnlocked);

        foreach (LevelProgressData targetLevel in target.AllLevelsData.Values)
        {
            LevelProgressData otherLevel;
            if (!other.AllLevelsData.TryGetValue(targetLevel.LevelId, out otherLevel) || otherLevel.Score < targetLevel.Score)
            {
                targetIsAhead = true;
            }
        }

        foreach (LevelProgressData otherLevel in other.AllLevelsData.Values)
        {
            LevelProgressData targetLevel;
            if (target.AllLevelsData.TryGetValue(otherLevel.LevelId, out targetLevel))
            {
                targetLevel.Score = Math.Max(targetLevel.Score, otherLevel.Score);
                targetLevel.PlayCount = Math.Max(targetLevel.PlayCount, otherLevel.PlayCount);
            }
            else
            {
                target.AddLevelProgressData(new LevelProgressData(otherLevel.LevelId, otherLevel.Score, otherLevel.PlayCount));
            }
        }

        foreach (GateProgressData targetGate in target.AllGateData)
        {
            GateProgressData otherGate = other.AllGateData.Find(g => g.GateId == targetGate.GateId);
            if (otherGate == null || otherGate.BoughtMapPieces < targetGate.BoughtMapPieces || targetGate.FriendList.Except(otherGate.FriendList ?? new List<string>()).Any())
            {
                targetIsAhead = true;
            }
        }

        foreach (GateProgressData otherGate in other.AllGateData)
        {
            GateProgressData targetGate = target.AllGateData.Find(g => g.GateId == otherGate.GateId);
            if (targetGate == null)
            {
                targetGate = new GateProgressData();
                targetGate.GateId = otherGate.GateId;
                target.AllGateData.Add(targetGate);
            }
            targetGate.BoughtMapPieces = Math.Max(targetGate.BoughtMapPieces, otherGate.BoughtMapPieces);
            targetGate.FriendList = targetGate.FriendList.Union(otherGate.FriendList ?? new List<string>()).ToList();
        }

        if (target.PermanentBoosterList.Except(other.PermanentBoosterList ?? new List<string>()).Any())
        {
            targetIsAhead = true;
        }
        target.PermanentBoosterList = target.PermanentBoosterList.Union(other.PermanentBoosterList ?? new List<string>()).ToList();

        return targetIsAhead;
    }

    private void saveAndSend()
    {
        save();
        sendToServer();
    }

    private void save()
    {
        if (saveLocally)
        {
            localStorage.SaveUserData(playerProgress);
        }
    }

    private void sendToServer()
    {
        if (backendHandler == null)
        {
            return;
        }

        PlayerProgressLoader.GameProgressJSON progressJSON = new PlayerProgressLoader.GameProgressJSON();
        progressJSON.charms = playerProgress.PermanentBoosterList.ToArray();
        progressJSON.levelData = playerProgress.AllLevelsData.Values
            .Select(l => new PlayerProgressLoader.LevelDataJSON { levelID = l.LevelId, score = l.Score })
            .ToArray();
        progressJSON.chapterData = playerProgress.AllGateData
            .Select(g => new PlayerProgressLoader.ChapterDataJSON { levelID = g.GateId, status = "unlocked", friends = g.FriendList.ToArray(), boughtMapPieces = g.BoughtMapPieces })
            .ToArray();

        if (!progressJSON.levelData.Any(l => l.levelID == playerProgress.LastLevelUnlocked))
        {
            progressJSON.levelData = progressJSON.levelData
                .Concat(new[] { new PlayerProgressLoader.LevelDataJSON { levelID = playerProgress.LastLevelUnlocked, score = 0 } })
                .ToArray();
        }

        string url = string.Format(BackendURL.GameProgress, backendHandler.GetUserID());
        backendHandler.MakeBackendRequest(url, null, new GameProgressBody(progressJSON), IWWW2_HttpMethod.POST);
    }
}
