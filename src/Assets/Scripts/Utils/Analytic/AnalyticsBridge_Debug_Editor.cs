/*
 * Writes every analytics call to the Unity console instead of sending it to a service. Each method
 * turns its arguments into log lines. isTimed is only printed and isDynamic is ignored, so the
 * dynamic per-level events are logged like any other.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBridge_Debug_Editor : IAnalyticsBridge
{

    public void startSession()
    {
        Debug.Log("Analytics session started - Analytics_Bridge_Debug_Editor");
    }

    public void setData(Dictionary<string, string> data)
    {
        // Logs one line per entry between a start marker and a finish marker; nothing is stored.
        Debug.Log("Analytics data set start - Analytics_Bridge_Debug_Editor");

        // iterate the K-V here
        foreach (KeyValuePair<string, string> pair in data)
        {
            Debug.Log("Data pair: " + pair.Key + ", " + pair.Value);
        }

        Debug.Log("Analytics data set finish - Analytics_Bridge_Debug_Editor");
    }

    public void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("Analytics log event - " + eventName + ", isTimed:" + isTimed);
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false)
    {
        Debug.Log("Analytics log event - " + eventName + ", isTimed:" + isTimed);
        string parstr = string.Empty;

        // Each pair gets a leading separator, so {LevelNumber: 007, IsFirstTime: True} prints as
        // ", LevelNumber:007, IsFirstTime:True". An empty dictionary prints nothing after the
        // dash.
        foreach (KeyValuePair<string, string> pair in parameters)
        {
            parstr = parstr + ", " + pair.Key + ":" + pair.Value;
        }

        Debug.Log("Analytics parameters - " + parstr);
    }

    public void endTimedEvent(string eventName)
    {
        Debug.Log("Analytics end timed event - " + eventName);
    }

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        Debug.Log("Analytics end timed event - " + eventName);
        // Formats the parameters the same way as logEventWithParameters, so timed starts and ends
        // line up in the log.
        string parstr = string.Empty;

        foreach (KeyValuePair<string, string> pair in parameters)
        {
            parstr = parstr + ", " + pair.Key + ":" + pair.Value;
        }

        Debug.Log("Analytics parameters - " + parstr);
    }

    public void endSession()
    {
        Debug.Log("Analytics session ended - Analytics_Bridge_Debug_Editor");
    }

}
