/*
 * Forwards analytics calls to the Flurry Android plugin, and skips every call in debug builds.
 * setData must run before startSession, because it stores the API key that startSession passes on.
 * AnalyticsCenter.addServiceBridge calls startSession as soon as a bridge is added, so the key has
 * to be set before that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBridge_Flurry_Android : IAnalyticsBridge
{
    private string APIKey;

    public void startSession()
    {
        if (!Debug.isDebugBuild)
        {
            FlurryAndroid.onStartSession(APIKey, false, false);
        }
    }

    public void setData(Dictionary<string, string> data)
    {
        // Throws KeyNotFoundException if data has no "APIKey" entry.
        APIKey = data["APIKey"];
    }

    public void logEvent(string eventName, bool isTimed)
    {
        if (!Debug.isDebugBuild)
        {
            FlurryAndroid.logEvent(eventName, isTimed);
        }
    }

	public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false)
    {
		if (isDynamic) return;

        // This check runs before the debug-build test, so an oversized event throws during
        // development too. Dynamic events return earlier and are never counted.
        if (parameters.Count > 10)
        {
            throw new System.Exception("Parameters for Flurry Analytics exceeded. Max is 10 parameters.");
        }
        if (!Debug.isDebugBuild)
        {
           FlurryAndroid.logEvent(eventName, parameters, isTimed);
        }
    }

    public void endTimedEvent(string eventName)
    {
        if (!Debug.isDebugBuild)
        {
            FlurryAndroid.endTimedEvent(eventName);
        }
    }

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (!Debug.isDebugBuild)
        {
            // Only the event name goes to Flurry when a timed event ends.
            FlurryAndroid.endTimedEvent(eventName);
        }
    }

    public void endSession()
    {
        if (!Debug.isDebugBuild)
        {
            FlurryAndroid.onEndSession();
        }
    }
}
