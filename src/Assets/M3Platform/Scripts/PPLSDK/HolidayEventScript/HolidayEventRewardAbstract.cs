/// <summary>
/// holiday reward abstract
/// </summary>
public abstract class HolidayEventRewardAbstract 
{
	/// <summary>
	/// Every reward starts as NotInitialized until something assigns another status.
	/// </summary>
	public HolidayEventRewardManager.EventRewardStatus status = HolidayEventRewardManager.EventRewardStatus.NotInitialized;

	/// <summary>
	/// this time only for gold
	/// </summary>
	public int rewardAmount = 0;
	/// <summary>
	/// Text fields default to empty strings rather than null.
	/// </summary>
	public string date = string.Empty;
	public string campaign = string.Empty;
	public string rewardType = string.Empty;
	public string rewardId = string.Empty;
	
}
