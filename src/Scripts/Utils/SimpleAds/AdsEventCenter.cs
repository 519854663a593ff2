/*
 * A single shared instance that is itself a tracker and passes every tracking event on to each
 * registered IAdsEventTracker. It is disabled at construction when AppDetection reports a certain
 * application as present. In that case AddTracker ignores trackers, so forwarded events reach
 * nobody.
 */
using System.Collections.Generic;

public class AdsEventCenter : IAdsEventTracker
{
	private const string DISABLE_ADS_ID = "ppl.unity.disableanalytics";
	
	private static AdsEventCenter instance;
	/// <summary>
	/// Fixed after construction; nothing here changes it later.
	/// </summary>
	private bool enabled = true;
	
	private AdsEventCenter ()
	{
		enabled = !AppDetection.GetInstance().HasApplication(DISABLE_ADS_ID);
	}
	
	public bool isEnabled {
		get {
			return enabled;
		}
	}
	
	public static AdsEventCenter GetInstance ()
	{
		if (instance == null) {
			// Created lazily on the first request.
			instance = new AdsEventCenter();
		}
		
		return instance;
	}
	
	List<IAdsEventTracker> trackerList = new List<IAdsEventTracker>();
	
	public void AddTracker (IAdsEventTracker tracker)
	{
		// Trackers are accepted only while enabled. A tracker added twice receives each event
		// twice.
		if (enabled) {
			trackerList.Add(tracker);
		}
	}
	
	public void ActivateApp ()
	{
		// Trackers are called in registration order.
		trackerList.ForEach(t => {
			t.ActivateApp();
		});		
	}
	
	public void AchievedLevel (string level)
	{
		trackerList.ForEach(t => {
			t.AchievedLevel(level);
		});
	}
	
	public void Purchase (string transactionId, string productId, double price)
	{
		trackerList.ForEach(t => {
			t.Purchase(transactionId, productId, price);
		});
	}
	
	public void SpentCredits (float value, string contentType, string contentId = null)
	{
		trackerList.ForEach(t => {
			t.SpentCredits(value, contentType, contentId);
		});
	}
	
	public void UnlockAchievement (string description)
	{
		trackerList.ForEach(t => {
			t.UnlockAchievement(description);
		});
	}
	
	public void ViewedScreen (string screenName)
	{
		trackerList.ForEach(t => {
			t.ViewedScreen(screenName);
		});
	}
	
	public void ViewedContent (string contentType, string contentId = null, float? price = null)
	{
		trackerList.ForEach(t => {
			t.ViewedContent(contentType, contentId, price);
		});
	}
	
	public void CompletedTutorial ()
	{
		trackerList.ForEach(t => {
			t.CompletedTutorial();
		});
	}
	
	public void LastLevelRetryCount (int count)
	{
		trackerList.ForEach(t => {
			t.LastLevelRetryCount(count);
		});
	}
	
	public T GetTracker<T>() where T : IAdsEventTracker
	{
		// Returns the first tracker assignable to T, or default(T) (null for reference types) when
		// none matches.
		foreach (IAdsEventTracker tracker in trackerList) {
			if (tracker is T)
				return (T) tracker;
		}
		
		return default(T);
	}
}
