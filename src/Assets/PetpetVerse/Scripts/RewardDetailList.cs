using System.Collections.Generic;

/// <summary>
/// reward settings, one list per kind of reward (Resources/RewardDetailList)
/// </summary>
public class RewardDetailList
{
    public List<BaseRewardDetail> OneTimeRewards = new List<BaseRewardDetail>();
    public List<GachaponRewardDetail> GachaponRewards = new List<GachaponRewardDetail>();
    public List<AllLevelRewardDetail> AllLevelRewards = new List<AllLevelRewardDetail>();
    public List<ReuseRewardDetail> ReuseRewards = new List<ReuseRewardDetail>();

    private List<BaseRewardDetail> contentList;

    public List<BaseRewardDetail> ContentList
    {
        get
        {
            if (contentList == null)
            {
                contentList = new List<BaseRewardDetail>();
                contentList.AddRange(OneTimeRewards);
                contentList.AddRange(GachaponRewards.ToArray());
                contentList.AddRange(AllLevelRewards.ToArray());
                contentList.AddRange(ReuseRewards.ToArray());
            }
            return contentList;
        }
    }
}
