public class ReuseRewardDetail : BaseRewardDetail
{
    public double CoolDownInHours;
}
