/*
 * Logs the fresh app-open event again through the shared manager.
 */
using UnityEngine;

public class FlurryTestController : MonoBehaviour
{
	public void OnSendEventClick()
	{
		AnalyticsManager.GetInstance().GetAnalytics().OpenAppFresh();
		Debug.Log("Send Event Clicked!");
	}
}
