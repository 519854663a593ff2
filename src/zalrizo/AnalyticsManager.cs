/*
 * Keeps one AnalyticsManager alive across scenes. It builds the game's DCAnalytics event logger,
 * registers Flurry, Facebook and Google service bridges with AnalyticsCenter and ad trackers with
 * AdsEventCenter, and maps app pause, resume and quit to session start and end. Awake on the first
 * instance runs setup, and later copies destroy themselves. Debug builds skip the bridges and
 * trackers but still create the logger and log the fresh app open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in the Inspector; both the Google analytics bridge and the Google ads tracker use
	/// it.
	/// </summary>
	[SerializeField]
	private GoogleAnalyticsV3 googleAnalytics;

	private DCAnalytics analytics;

	private FacebookAdsEventTracker fbAdsEventTracker;

	private GoogleAdsEventTracker googleAdsEventTracker;

	private AppsFlyerAdsEventTracker appsFlyerAdsEventTracker;

	private bool hasInitialized;

	private static AnalyticsManager instance = null;

	public AnalyticsManager()
	{
	}

	/// <summary>
	/// When instance is still null, an AnalyticsManager must exist in a loaded scene, because the
	/// found object's gameObject is used at once.
	/// </summary>
	public static AnalyticsManager GetInstance()
	{
		if (AnalyticsManager.instance == null)
		{
			AnalyticsManager.instance = UnityEngine.Object.FindObjectOfType<AnalyticsManager>();
			UnityEngine.Object.DontDestroyOnLoad(AnalyticsManager.instance.gameObject);
		}
		return AnalyticsManager.instance;
	}

	private void Awake()
	{
		// This also matches when GetInstance found this object before its Awake ran, so setup
		// still happens on it.
		if (AnalyticsManager.instance == null || AnalyticsManager.instance == this)
		{
			AnalyticsManager.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			this.Initialize();
			this.InitializeAdTrackers();
		}
		else if (this != AnalyticsManager.instance)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void Initialize()
	{
		// The guard stops a second call from replacing analytics and logging the fresh app open
		// twice.
		if (this.hasInitialized)
		{
			return;
		}
		this.analytics = new DCAnalytics();
		// Bridges are added before OpenAppFresh, so they are registered by the time that first
		// event is logged.
		this.InitializeAsAndroidBuild();
		this.analytics.OpenAppFresh();
		this.hasInitialized = true;
	}

	private void InitializeAsAndroidBuild()
	{
		if (UnityEngine.Debug.isDebugBuild)
		{
			return;
		}
		AnalyticsBridge_Flurry_Android bridge = new AnalyticsBridge_Flurry_Android();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("APIKey", GameConstants.GetFlurryApiKey(true));
		bridge.setData(dictionary);
		AnalyticsCenter.getInstance().addServiceBridge(bridge);
		AnalyticsBridge_Facebook bridge2 = new AnalyticsBridge_Facebook();
		AnalyticsCenter.getInstance().addServiceBridge(bridge2);
		AnalyticsBridge_Google bridge3 = new AnalyticsBridge_Google(this.googleAnalytics);
		AnalyticsCenter.getInstance().addServiceBridge(bridge3);
	}

	public void InitializeAdTrackers()
	{
		if (UnityEngine.Debug.isDebugBuild)
		{
			return;
		}
		this.fbAdsEventTracker = new FacebookAdsEventTracker();
		AdsEventCenter.GetInstance().AddTracker(this.fbAdsEventTracker);
		this.googleAdsEventTracker = new GoogleAdsEventTracker(this.googleAnalytics);
		AdsEventCenter.GetInstance().AddTracker(this.googleAdsEventTracker);
		this.appsFlyerAdsEventTracker = new AppsFlyerAdsEventTracker("YOUR_APPSFLYER_DEV_KEY", StoreAssetsData.GetInstance().GetProductIdAndName(), StoreAssetsData.GetInstance().GetProductIdAndPrice(), null);
		AdsEventCenter.GetInstance().AddTracker(this.appsFlyerAdsEventTracker);
		AdsEventCenter.GetInstance().ActivateApp();
	}

	public DCAnalytics GetAnalytics()
	{
		return this.analytics;
	}

	private void OnApplicationPause(bool pause)
	{
		// analytics is null until Initialize runs, so pause and resume before that are ignored
		// rather than calling OpenApp on null.
		if (!this.hasInitialized)
		{
			return;
		}
		if (!pause)
		{
			AnalyticsCenter.getInstance().startSession();
			this.analytics.OpenApp();
		}
		else
		{
			AnalyticsCenter.getInstance().endSession();
		}
	}

	private void OnApplicationQuit()
	{
		AnalyticsCenter.getInstance().endSession();
	}
}
