public class AllLevelRewardDetail : BaseRewardDetail
{
    public bool IsGateNode;
}
