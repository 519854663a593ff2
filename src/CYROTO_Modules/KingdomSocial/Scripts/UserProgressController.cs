using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

/// <summary>
/// levels and gates the player has unlocked, their scores, map pieces and the gate lotto; changes go
/// on to the PlayerProgressStore, which keeps and syncs them
/// </summary>
public class UserProgressController
{
    private const string LottoKey = "LottoResult:";

    private UserProgress userProgress = new UserProgress();
    private AdventureData adventureData;
    private List<LevelData> levelDataList;

    public void SetUserDataModel(UserProgress userProgress)
    {
        this.userProgress = userProgress;
    }

    public void SetAdventureData(AdventureData adventureData, List<LevelData> levelDataList)
    {
        this.adventureData = adventureData;
        this.levelDataList = levelDataList;
    }

    // The node after this one on the map: the next level, the chapter's gate after its last level, the next
    // chapter's first level after a gate; the last gate has none after it
    public int GetNextLevelId(int nodeId)
    {
        for (int i = 0; i < adventureData.Count; i++)
        {
            ChapterData chapter = adventureData[i];
            if (nodeId == chapter.GateId)
            {
                return i + 1 < adventureData.Count ? adventureData[i + 1].FirstLevelId : nodeId;
            }
            if (nodeId == chapter.LastLevelId)
            {
                return chapter.GateId;
            }
            if (nodeId >= chapter.FirstLevelId && nodeId < chapter.LastLevelId)
            {
                return nodeId + 1;
            }
        }
        return nodeId;
    }

    // Stars for a score (the level's high score when score is negative): one for each of the level's score targets reached
    public int GetLevelStar(int levelId, int score)
    {
        if (score < 0)
        {
            score = GetLevelHighScore(levelId);
        }

        LevelData levelData = levelDataList.Find(l => l.id == levelId);
        if (levelData == null || score <= 0)
        {
            return 0;
        }
        return levelData.scoreTarget.Count(target => score >= target);
    }

    // The unlocked node furthest along the map's order: a gate reached and not yet passed is the last one, where gates count
    public UserNode GetLastUnlockedNode(bool includeGates)
    {
        UserNode lastNode = null;
        int nodeId = adventureData[0].FirstLevelId;
        for (int previous = -1; nodeId != previous; previous = nodeId, nodeId = GetNextLevelId(nodeId))
        {
            if (IsNodeUnlocked(nodeId) && (includeGates || !UserProgress.IsGateLevel(nodeId)))
            {
                lastNode = findNode(nodeId);
            }
        }
        return lastNode ?? new UserLevel(1, true);
    }

    public int GetLastUnlockedNodeId(bool includeGates)
    {
        return GetLastUnlockedNode(includeGates).NodeId;
    }

    public bool IsNodeUnlocked(int nodeId)
    {
        UserNode node = findNode(nodeId);
        return node != null && node.Unlocked;
    }

    public void SetLevelUnlocked(int nodeId, bool unlocked, bool save)
    {
        getOrAddNode(nodeId).Unlocked = unlocked;
        if (unlocked && save && PPLSDK.PlayerProgressStore != null)
        {
            PPLSDK.PlayerProgressStore.UnlockLevel(nodeId);
        }
    }

    public void UnlockNextLevel(int nodeId)
    {
        SetLevelUnlocked(GetNextLevelId(nodeId), true, true);
    }

    public void LockAllLevel()
    {
        userProgress.UserLevelList.ForEach(l => l.Unlocked = l.NodeId == 1);
        userProgress.UserGateList.ForEach(g => g.Unlocked = false);
    }

    // Every node on the map up to this one, in the map's order (levels and gates)
    public void UnlockAllLevelToLevelId(int levelId)
    {
        int id = adventureData.Count > 0 ? adventureData[0].FirstLevelId : levelId;
        while (id != levelId && GetNextLevelId(id) != id)
        {
            SetLevelUnlocked(id, true, false);
            id = GetNextLevelId(id);
        }
        SetLevelUnlocked(levelId, true, true);
    }

    public int GetLevelHighScore(int levelId)
    {
        UserLevel level = userProgress.UserLevelList.Find(l => l.NodeId == levelId);
        return level == null ? 0 : level.HighScore;
    }

    public void SetLevelHighScore(int levelId, int score)
    {
        UserLevel level = (UserLevel)getOrAddNode(levelId);
        if (score > level.HighScore)
        {
            level.HighScore = score;
            if (PPLSDK.PlayerProgressStore != null)
            {
                PPLSDK.PlayerProgressStore.SetLevelScore(levelId, score);
            }
        }
    }

    public int GetLevelPlayCount(int levelId)
    {
        UserLevel level = userProgress.UserLevelList.Find(l => l.NodeId == levelId);
        return level == null ? 0 : level.PlayCount;
    }

    public void IncreaseLevelPlayCount(int levelId)
    {
        ((UserLevel)getOrAddNode(levelId)).PlayCount++;
        if (PPLSDK.PlayerProgressStore != null)
        {
            PPLSDK.PlayerProgressStore.IncreasePlayCount(levelId);
        }
    }

    public int GetMapPieceNeededToPass(int gateId)
    {
        return adventureData.Find(c => c.GateId == gateId).NumberOfPassportRequired;
    }

    public int GetNumberOfMapPiecesAcquiredForGate(int gateId)
    {
        UserGate gate = userProgress.UserGateList.Find(g => g.NodeId == gateId);
        return gate == null ? 0 : gate.FriendMapPieceList.Count + gate.BoughtMapPieces;
    }

    public bool CanPassGate(int gateId)
    {
        return GetNumberOfMapPiecesAcquiredForGate(gateId) >= GetMapPieceNeededToPass(gateId);
    }

    public void BuyMapPiece(int gateId, int mapPieces, bool save)
    {
        UserGate gate = (UserGate)getOrAddNode(gateId);
        gate.BuyMapPieces(mapPieces);
        if (save && PPLSDK.PlayerProgressStore != null)
        {
            PlayerProgress playerProgress = PPLSDK.PlayerProgressStore.GetPlayerProgress();
            GateProgressData gateProgressData = playerProgress.AllGateData.Find(g => g.GateId == gateId);
            if (gateProgressData == null)
            {
                gateProgressData = new GateProgressData();
                gateProgressData.GateId = gateId;
                playerProgress.AllGateData.Add(gateProgressData);
            }
            gateProgressData.BoughtMapPieces = gate.BoughtMapPieces;
            PPLSDK.PlayerProgressStore.UnlockLevel(gateId);
        }
    }

    public LottoResult SetupLotto(ILottoGenerator lottoGenerator)
    {
        LottoResult lottoResult = new LottoResult();
        lottoResult.Status = LottoResult.LottoStatus.Pending;
        lottoResult.Result = lottoGenerator.GetLottoResult();
        lottoResult.EndTime = DateTime.UtcNow.AddHours(lottoGenerator.WaitingTimeInHour());
        PersistentStorage.SetString(LottoKey + PPLSDK.AccountId, JsonWriter.Serialize(lottoResult));
        return lottoResult;
    }

    public LottoResult GetLottoResult()
    {
        string json = PersistentStorage.GetString(LottoKey + PPLSDK.AccountId);
        LottoResult lottoResult = string.IsNullOrEmpty(json) ? new LottoResult() : JsonReader.Deserialize<LottoResult>(json);
        if (lottoResult.Status == LottoResult.LottoStatus.Pending && lottoResult.EndTime <= DateTime.UtcNow)
        {
            lottoResult.Status = LottoResult.LottoStatus.Finished;
        }
        return lottoResult;
    }

    public void ClearLotto()
    {
        PersistentStorage.DeleteKey(LottoKey + PPLSDK.AccountId);
    }

    private UserNode findNode(int nodeId)
    {
        if (UserProgress.IsGateLevel(nodeId))
        {
            return userProgress.UserGateList.Find(g => g.NodeId == nodeId);
        }
        return userProgress.UserLevelList.Find(l => l.NodeId == nodeId);
    }

    private UserNode getOrAddNode(int nodeId)
    {
        UserNode node = findNode(nodeId);
        if (node != null)
        {
            return node;
        }

        if (UserProgress.IsGateLevel(nodeId))
        {
            UserGate gate = new UserGate(nodeId, false);
            userProgress.UserGateList.Add(gate);
            return gate;
        }

        UserLevel level = new UserLevel(nodeId, false);
        userProgress.UserLevelList.Add(level);
        return level;
    }
}
