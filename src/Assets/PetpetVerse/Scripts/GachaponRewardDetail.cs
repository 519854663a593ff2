public class GachaponRewardDetail : BaseRewardDetail
{
    public string GachaponReward = string.Empty;
    public bool IsReusable;
}
