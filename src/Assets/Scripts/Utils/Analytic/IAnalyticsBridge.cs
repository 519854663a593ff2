using System.Collections.Generic;

public interface IAnalyticsBridge
{
    void startSession();

    void logEvent(string eventName, bool isTimed);

    void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false);

    void endTimedEvent(string eventName);

    void endTimedEvent(string eventName, Dictionary<string, string> parameters);

    void endSession();
}
