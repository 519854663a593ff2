using System.Collections.Generic;

public class PlayerProgress : IUserData
{
    public Dictionary<int, LevelProgressData> AllLevelsData = new Dictionary<int, LevelProgressData>();
    public List<GateProgressData> AllGateData = new List<GateProgressData>();
    public List<string> PermanentBoosterList = new List<string>();
    public int LastLevelUnlocked;

    public void AddLevelProgressData(LevelProgressData levelProgressData)
    {
        AllLevelsData[levelProgressData.LevelId] = levelProgressData;
    }

    public void GenerateDefaultData()
    {
        AllLevelsData = new Dictionary<int, LevelProgressData>();
        AllGateData = new List<GateProgressData>();
        PermanentBoosterList = new List<string>();
        LastLevelUnlocked = 1;
    }
}
