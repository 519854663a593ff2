using System.Collections.Generic;

public static class AnalyticsCenterExtensions
{
	public static void logEventWithParameters(this AnalyticsCenter analyticsCenter, string eventName, Dictionary<string, string> parameters)
	{
		analyticsCenter.logEventWithParameters(eventName, parameters, false);
	}
}
