using System;
using System.Collections.Generic;

/**
 * USE THIS CLASS ONLY TO RECORD ANALYTICS
 */
public class AnalyticsCenter
{
	/// <summary>
	/// Created on the first getInstance call and reused afterwards.
	/// </summary>
	private static AnalyticsCenter _instance = null;
    public bool isEnabled
    {
        get { return enabled; }
    }

    //Hack for storing analytics enabled flag
    //This flag is stored as an app name as it doesnt require Delta games engine changes to store,
    //If this hack is used to store other analytics related flags, then it must be changed to using the engine.
    private const string DISABLE_ANLYTICS_ID = "obravo.unity.disableanalytics";

    private List<IAnalyticsBridge> bridges;
    private bool enabled = true;

    private AnalyticsCenter() 
	{
		bridges = new List<IAnalyticsBridge>();
        // The flag is read once. When it is disabled, addServiceBridge adds nothing, so every
        // forwarding method below does nothing.
        enabled = !AppDetection.GetInstance().HasApplication(DISABLE_ANLYTICS_ID);
    }

    [Obsolete("Not used anymore.", true)]
    public void initServices(int noOfServices) { }

    public void addServiceBridge(IAnalyticsBridge bridge) 
	{
        if (!enabled) return;
		bridges.Add(bridge);
		// A bridge's session starts as soon as it is added. A later startSession call starts it
		// again on every listed bridge.
		bridge.startSession();
	}

    public void logEvent(string eventName, bool isTimed)
    {
        // Bridges run in the order they were added. An exception from one, such as Flurry's
        // parameter limit, stops the bridges after it from being called.
        bridges.ForEach(t => t.logEvent(eventName, isTimed));
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false)
    {
        bridges.ForEach(t => t.logEventWithParameters(eventName, parameters, isTimed, isDynamic));
    }

    public void endTimedEvent(string eventName)
    {
        bridges.ForEach(t => t.endTimedEvent(eventName));
    }

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        bridges.ForEach(t => t.endTimedEvent(eventName, parameters));
    }

    public void startSession()
    {
        bridges.ForEach(t => t.startSession());
    }

    public void endSession()
    {
        bridges.ForEach(t => t.endSession());
    }

    public static AnalyticsCenter getInstance()
    {
        if (_instance == null)
        {
            _instance = new AnalyticsCenter();
        }

        return _instance;
    }
}
