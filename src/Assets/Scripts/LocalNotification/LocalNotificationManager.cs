/*
 * Schedules Android local notifications and remembers their ids so they can be cancelled later.
 * StartNotification gathers the ids of the interval reminders and the heart-full reminder into one
 * list and saves it under the NotiIdList key, joined by semicolons, replacing any earlier list.
 * CancelAllNotification reads that key back. Subclasses supply the title, body and action texts
 * and may override the hour offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class LocalNotificationManager
{
	protected virtual int[] getHoursToNotify()
	{
		// Hours after scheduling at which an interval reminder fires, one notification per entry.
		return new int[]{ 2, 24, 48, 72, 168 };
	}
	
	public virtual void StartNotification()
	{
		List<string> notiIdList = new List<string>();
		createIntervalNotification(notiIdList);
		createHeartFullNotification(notiIdList);
		saveNotificationId(notiIdList);
	}
	
	public void CancelAllNotification()
	{
		string[] tempNotiIdList = PersistentStorage.GetString("NotiIdList").Split(';');
		foreach (string notiId in tempNotiIdList)
		{
			string temp = notiId.Replace(";", string.Empty);
			if(temp.Length > 0)
			{
				// int.Parse throws on any entry that is not a plain integer, which ends the loop
				// early.
				int id = int.Parse(temp);
				EtceteraAndroid.cancelNotification(id);
			}
		}
	}
	
	protected void createIntervalNotification(List<string> notiIdList)
	{
		string action = getTextAction();
		foreach (int hour in getHoursToNotify())
		{
			string notificationBody = getTextForInterval(hour);
			// Debug builds treat the hour value as seconds, so an entry of 24 fires after 24
			// seconds instead of 86400.
			double seconds = Debug.isDebugBuild ? hour : TimeSpan.FromHours(hour).TotalSeconds;
			notiIdList.Add(setupNotification(notificationBody, action, seconds));
		}
	}
	
	protected void createHeartFullNotification(List<string> notiIdList)
	{
		string action = getTextAction();
		UserItemController userItemController = UserItemHandler.GetInstance().Controller;
		if (userItemController != null && !userItemController.IsHeartFull()) {
			TimeSpan duration = userItemController.GetTimeToNextHeartFulfilment();

			// Basically Heartslot() - Hearts() - 1 is the number of cooldown length you are showing in the timer. 
			int numOfOtherCooldown = (int)UserItemHandler.GetInstance().Controller.GetHeartSlotCount() - userItemController.Hearts - 1;
			// Example: 5 slots, 2 hearts, 300 seconds left on the current timer and a cooldown of
			// 1800 give 300 + 2 * 1800 = 3900 seconds until all hearts are full.
			double seconds = duration.TotalSeconds + (numOfOtherCooldown * PPLSDKConfig.inst.HeartCooldown);
			if(seconds > 0)
			{
				notiIdList.Add(setupNotification(getTextForHeartFull(), action, seconds));
			}
		}
	}
	
	protected void saveNotificationId(List<string> notiIdList)
	{
		string tempNotiIDList = string.Join(";", notiIdList.ToArray());
		PersistentStorage.SetString("NotiIdList", tempNotiIDList);
	}
	
	protected string setupNotification(string body, string action, double seconds, string extraData = null)
	{
		return EtceteraAndroid.scheduleNotification((long)seconds, getTextTitle(), body, action, extraData, -1).ToString();
	}
	
	protected abstract string getTextForInterval(int hours);

	protected abstract string getTextForHeartFull();

	protected abstract string getTextAction();

	protected abstract string getTextTitle();	
}
