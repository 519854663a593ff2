// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV3, EventHitBuilder): a plain stand-in that logs what it is given.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string bundleVersion;

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("[GoogleAnalytics] LogEvent category=" + builder.GetEventCategory() + " action=" + builder.GetEventAction()
			+ " label=" + builder.GetEventLabel() + " value=" + builder.GetEventValue());
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		Debug.Log("[GoogleAnalytics] LogItem " + transID + " " + name + " " + sku + " " + category + " " + price + " x" + quantity + " " + currencyCode);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Debug.Log("[GoogleAnalytics] LogTransaction " + transID + " " + affiliation + " revenue=" + revenue + " tax=" + tax + " shipping=" + shipping + " " + currencyCode);
	}
}

public class EventHitBuilder
{
	string eventCategory = "", eventAction = "", eventLabel = "";
	long eventValue;

	public EventHitBuilder SetEventCategory(string eventCategory) { this.eventCategory = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { this.eventAction = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { this.eventLabel = eventLabel; return this; }
	public EventHitBuilder SetEventValue(long eventValue) { this.eventValue = eventValue; return this; }
	internal string GetEventCategory() { return eventCategory; }
	internal string GetEventAction() { return eventAction; }
	internal string GetEventLabel() { return eventLabel; }
	internal long GetEventValue() { return eventValue; }
}
