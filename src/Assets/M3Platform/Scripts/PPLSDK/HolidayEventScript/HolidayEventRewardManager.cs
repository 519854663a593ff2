using System;
using System.Collections.Generic;

/// <summary>
/// grants the holiday event rewards (Resources/HolidayEventRewards) on their day
/// </summary>
public class HolidayEventRewardManager
{
	public enum EventRewardStatus
	{
		NotInitialized,
		Upcoming,
		Available,
		Redeemed,
		Expired
	}

	private const string DateFormat = "yyyy-MM-dd";
	private const string RewardTypeGold = "gold";

	private readonly RewardManager rewardManager;
	private readonly GiftManager giftManager;
	private readonly List<HolidayEventReward> eventRewards;

	public HolidayEventRewardManager(RewardManager rewardManager, GiftManager giftManager)
	{
		this.rewardManager = rewardManager;
		this.giftManager = giftManager;

		eventRewards = FileManager.LoadJson<List<HolidayEventReward>>("HolidayEventRewards") ?? new List<HolidayEventReward>();
		foreach (HolidayEventReward eventReward in eventRewards)
		{
			updateStatus(eventReward, DateTime.Now.ToString(DateFormat));
			if (eventReward.status == EventRewardStatus.Available)
			{
				redeem(eventReward);
			}
		}
	}

	private void updateStatus(HolidayEventReward eventReward, string today)
	{
		int compare = string.CompareOrdinal(eventReward.date, today);
		if (compare > 0)
		{
			eventReward.status = EventRewardStatus.Upcoming;
		}
		else if (compare < 0)
		{
			eventReward.status = EventRewardStatus.Expired;
		}
		else if (rewardManager != null && !rewardManager.IsRewardAvailable(eventReward.rewardId))
		{
			eventReward.status = EventRewardStatus.Redeemed;
		}
		else
		{
			eventReward.status = EventRewardStatus.Available;
		}
	}

	// The event's own reward id marks the day as redeemed and gives its configured gold; a gift, or the
	// random reward drawn by weight, comes on top
	private void redeem(HolidayEventReward eventReward)
	{
		rewardManager.RedeemReward(eventReward.rewardId);

		HolidayEventRewardAbstract reward = pickReward(eventReward);
		if (reward.rewardType != RewardTypeGold && !string.IsNullOrEmpty(reward.rewardType))
		{
			giftManager.AddGift(reward.rewardType, null, Math.Max(1, reward.rewardAmount));
		}
		else if (reward != eventReward)
		{
			rewardManager.RedeemReward(reward.rewardId);
		}
		eventReward.status = EventRewardStatus.Redeemed;
	}

	private HolidayEventRewardAbstract pickReward(HolidayEventReward eventReward)
	{
		int totalWeight = 0;
		foreach (RandomHolidayEventReward randomReward in eventReward.randomRewardsList)
		{
			totalWeight += Math.Max(0, randomReward.weight);
		}
		if (totalWeight == 0)
		{
			return eventReward;
		}

		int roll = UnityEngine.Random.Range(0, totalWeight);
		foreach (RandomHolidayEventReward randomReward in eventReward.randomRewardsList)
		{
			roll -= Math.Max(0, randomReward.weight);
			if (roll < 0)
			{
				return randomReward;
			}
		}
		return eventReward;
	}
}
