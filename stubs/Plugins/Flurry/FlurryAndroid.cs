// Stand-in for the Flurry analytics plug-in (FlurryAndroid): a plain stand-in that logs what it is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeInAppPurchaseTracking, bool enableTestAds)
	{
		Debug.Log("[Flurry] onStartSession " + apiKey);
	}

	public static void onEndSession() { Debug.Log("[Flurry] onEndSession"); }

	public static void logEvent(string eventName, bool isTimed)
	{
		Debug.Log("[Flurry] logEvent " + eventName + (isTimed ? " (timed)" : ""));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		string text = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("[Flurry] logEvent " + eventName + (isTimed ? " (timed)" : "") + " {" + text + "}");
	}

	public static void endTimedEvent(string eventName) { Debug.Log("[Flurry] endTimedEvent " + eventName); }
}
