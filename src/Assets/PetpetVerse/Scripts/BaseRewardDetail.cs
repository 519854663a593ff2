public class BaseRewardDetail
{
    public string RewardId = string.Empty;
    public int GoldAmount;
}
