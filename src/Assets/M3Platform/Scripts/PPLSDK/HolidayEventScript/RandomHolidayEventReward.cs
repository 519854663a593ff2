/// <summary>
/// Reward random weight
/// </summary>
public class RandomHolidayEventReward : HolidayEventRewardAbstract
{
	/// <summary>
	/// Relative weight for this random reward; stays 0 until set.
	/// </summary>
	public int weight = 0;
}
