/*
 * Sends analytics events to Google Analytics under the fixed category "UserAction", using the
 * event name as the action. Session calls and timed-event ends do nothing, and isTimed is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBridge_Google : IAnalyticsBridge
{
    private GoogleAnalyticsV3 googleAnalytic;

    public AnalyticsBridge_Google(GoogleAnalyticsV3 googleAnalytic) 
    {
        this.googleAnalytic = googleAnalytic;
        // Tags hits with the app's version string as soon as the bridge is built.
        googleAnalytic.bundleVersion = Main.APP_VERSION_STRING;
    }
    
    public void startSession()
    {
    }

    /**
     * Event category - UserAction
     * Event action - Name of the action, Ex. PlayLevel, RetryLevel...
     */
    public void logEvent(string eventName, bool isTimed)
    {
        googleAnalytic.LogEvent(
            new EventHitBuilder().SetEventCategory("UserAction").SetEventAction(eventName)
        );
    }

    /**
     * Event category - UserAction
     * Event action - Name of the action, Ex. PlayLevel, RetryLevel...
     * Event label - "Level " + level number
     * Event value - level number
     */
    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false)
    {
		if (isDynamic) return;

        // Events whose name contains "Level" and that carry LevelNumber also get a label and a
        // value. For example, PlayLevel for level 7 sends "001_PlayLevel" with label "Level 007"
        // and value 7, because long.Parse drops the leading zeros. A LevelNumber that is not an
        // integer makes long.Parse throw.
        if (eventName.Contains("Level") && parameters.ContainsKey("LevelNumber"))
        {
            googleAnalytic.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory("UserAction")
                    .SetEventAction(eventName)
                    .SetEventLabel("Level " + parameters["LevelNumber"])
                    .SetEventValue(long.Parse(parameters["LevelNumber"]))
            );
        }
        else
        {
            googleAnalytic.LogEvent(
                 new EventHitBuilder().SetEventCategory("UserAction").SetEventAction(eventName)
            );
        }
    }

    public void endTimedEvent(string eventName){}

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters){}

    public void endSession(){}
}
