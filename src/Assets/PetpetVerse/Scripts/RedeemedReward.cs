using System;
using System.Collections.Generic;

public class RedeemedReward
{
    public string RewardId = string.Empty;
    public DateTime LastRedeemedTime;
    public List<int> LevelIdList = new List<int>();
}
