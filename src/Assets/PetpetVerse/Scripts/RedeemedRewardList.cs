using System.Collections.Generic;

public class RedeemedRewardList : List<RedeemedReward>, IUserData
{
    public void GenerateDefaultData()
    {
        this.Clear();
    }

    public void MergeWith(RedeemedRewardList oldRedeemedRewardList)
    {
        foreach (RedeemedReward oldReward in oldRedeemedRewardList)
        {
            RedeemedReward reward = this.Find(r => r.RewardId == oldReward.RewardId);
            if (reward == null)
            {
                this.Add(oldReward);
                continue;
            }

            if (oldReward.LastRedeemedTime > reward.LastRedeemedTime)
            {
                reward.LastRedeemedTime = oldReward.LastRedeemedTime;
            }
            foreach (int levelId in oldReward.LevelIdList)
            {
                if (!reward.LevelIdList.Contains(levelId))
                {
                    reward.LevelIdList.Add(levelId);
                }
            }
        }
    }
}
