using System.Collections.Generic;

/// <summary>
/// For fix reward
/// </summary>
public class HolidayEventReward : HolidayEventRewardAbstract
{
	/// <summary>
	/// list for random rewards
	/// </summary>
	public List<RandomHolidayEventReward> randomRewardsList = new List<RandomHolidayEventReward>();
	
}
