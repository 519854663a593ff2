// Stand-in for Prime31's Etcetera plug-in (EtceteraAndroid local notifications): a plain stand-in; it logs what it is given
// and keeps the scheduled notifications in a list that cancelNotification removes from.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public class ScheduledNotification
	{
		public int Id;
		public long SecondsFromNow;
		public string Title, Subtitle, TickerText, ExtraData;
	}

	static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
	static int nextId = 1;

	// Returns the notification's id: the request code when one is given, else a new one.
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode = -1)
	{
		int id = requestCode != -1 ? requestCode : nextId++;
		scheduled.RemoveAll(n => n.Id == id);
		scheduled.Add(new ScheduledNotification { Id = id, SecondsFromNow = secondsFromNow, Title = title, Subtitle = subtitle, TickerText = tickerText, ExtraData = extraData });
		Debug.Log("[EtceteraAndroid] scheduleNotification " + id + " in " + secondsFromNow + "s: " + title + " / " + subtitle + " / " + tickerText + " / " + extraData);
		return id;
	}

	public static void cancelNotification(int notificationId)
	{
		int removed = scheduled.RemoveAll(n => n.Id == notificationId);
		Debug.Log("[EtceteraAndroid] cancelNotification " + notificationId + (removed > 0 ? "" : " (none scheduled)"));
	}
}
