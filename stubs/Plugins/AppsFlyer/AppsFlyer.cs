// Stand-in for the AppsFlyer plug-in: a plain stand-in that logs what it is given.
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppID(string appleAppId) { Debug.Log("[AppsFlyer] setAppID " + appleAppId); }
	public static void setAppsFlyerKey(string key) { Debug.Log("[AppsFlyer] setAppsFlyerKey " + key); }
	public static void setCustomerUserID(string id) { Debug.Log("[AppsFlyer] setCustomerUserID " + id); }
	public static void trackAppLaunch() { Debug.Log("[AppsFlyer] trackAppLaunch"); }
	public static void trackEvent(string eventName, string eventValue) { Debug.Log("[AppsFlyer] trackEvent " + eventName + " " + eventValue); }
}
