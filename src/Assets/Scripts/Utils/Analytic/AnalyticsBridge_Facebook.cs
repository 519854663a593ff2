using System.Collections.Generic;

/**
 * Analytics Bridge for Facebook
 */
public class AnalyticsBridge_Facebook : IAnalyticsBridge
{
    public void startSession()
    {
        // not needed for FB
    }

    public void logEvent(string eventName, bool isTimed)
    {
        // Timed events are dropped entirely, since this bridge's endTimedEvent does nothing and
        // could not close them.
        if (isTimed) return;

        PPLSDK.SocialHelper.LogEvent(eventName, null, 0f);
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false)
    {
        // Dynamic per-level events never reach Facebook. Timed events get their dictionary built
        // below but are not sent either.
        if (isDynamic) return;

        Dictionary<string, object> fbParams = new Dictionary<string, object>();

        // The values are copied into an object dictionary because that is the type
        // SocialHelper.LogEvent is given.
        foreach (KeyValuePair<string, string> entry in parameters)
        {
            fbParams.Add(entry.Key, entry.Value);
        }

        if(!isTimed) PPLSDK.SocialHelper.LogEvent(eventName, fbParams, 0f);
    }

    // not needed for FB
    public void endTimedEvent(string eventName) { }

    // not needed for FB
    public void endTimedEvent(string eventName, Dictionary<string, string> parameters) { }

    // not needed for FB
    public void endSession() { }
}
