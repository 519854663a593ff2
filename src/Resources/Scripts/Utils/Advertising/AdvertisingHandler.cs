/*
 * Keeps a pool of ad services keyed by Type, runs one of them as the active service, and posts the
 * device advertising ID to the backend. Initialize must run before RegisterService or
 * InitAdService, because it creates the pool. SetBackendHandler must run before
 * SendAdvertisingToken. InitAdService chooses which registered service Show forwards to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Lightweight Advertising Handler
/// - Supports multiple Ad Providers
/// - Each Ad Providers must be registered to the handler with RegisterService with Type as key,
/// 	and can be activated using InitAdService with the same Type as key
/// - Advertising Token is sent to backend server
/// </summary>
public class AdvertisingHandler : IAdvertisingHandler
{
	private bool initialized;
	
	private IBackendHandler backendHandler;
	private IAdvertisingService activeAdService;
	Dictionary<Type, IAdvertisingService> adServicePool;
	
	public AdvertisingHandler () { }
	
	public void Initialize ()
	{
		// Repeat calls return early, so services registered earlier are kept.
		if (initialized)
			return;
		
		initialized = true;
		
		adServicePool = new Dictionary<Type, IAdvertisingService>();
	}
	
	public void SendAdvertisingToken ()
	{	
		if (backendHandler == null) {
			Debug.LogError("AdvertisingHandler.SendAdvertisingToken | backendHandler cannot be null!");
			return;
		}
		
		string token 	= UniqueIdentifiers.Inst.GetAdvertisingID();
		string url 		= string.Format(BackendURL.AdvertisingToken, backendHandler.GetUserItemID());
		AdvertisingTokenRequest request = new AdvertisingTokenRequest(token);
		
		// No callback is passed, so the backend response is not handled here.
		backendHandler.MakeBackendRequest(url, null, request, IWWW2_HttpMethod.POST);
	}
	
	public void SetBackendHandler (IBackendHandler backendHandler)
	{
		this.backendHandler	= backendHandler;
	}

	public void RegisterService (Type type, IAdvertisingService adService)
	{
		if (adServicePool.ContainsKey(type)) {
			Debug.LogWarning("AdvertisingHandler.RegisterService | Ad Service of type '" + type.ToString() + "' already registered.");
			return;
		}
		
		adServicePool.Add(type, adService);
	}
	
	public void InitAdService (Type type, bool testMode = false)
	{
		if (!adServicePool.ContainsKey(type)) {
			Debug.LogError("AdvertisingHandler.InitAdService | Ad Service of type '" + type.ToString() + "' not registered.");
			return;
		}
		
		// The most recent InitAdService call decides the active service. A service that is already
		// initialized is not initialized again, so the testMode of a later call has no effect on
		// it.
		activeAdService = adServicePool[type]; 
		
		if (!activeAdService.IsInitialized)
			activeAdService.Init(testMode);
	}

	public void Show (Action<AdShowResult> onCompleted)
	{
		// With no active service this does nothing, and onCompleted is never called.
		if (activeAdService != null) {
			activeAdService.Show(onCompleted);
		}
	}

	public void Dispose ()
	{
		// Each pooled service is disposed once before the pool and the active service are dropped.
		if (adServicePool != null && adServicePool.Count > 0) {
			foreach (KeyValuePair<Type, IAdvertisingService> item in adServicePool) {
				item.Value.Dispose();
			}
			
			adServicePool.Clear();
		}
		
		adServicePool = null;
		activeAdService = null;
	}

	/// <summary>
	/// JsonWriter turns the public advertisingToken field into the JSON request body.
	/// </summary>
	private class AdvertisingTokenRequest : IJsonSerializable
	{
		public string advertisingToken;
		public AdvertisingTokenRequest (string adsToken) { advertisingToken = adsToken; }
		
		public string ToJson() 
		{ 
			string json = JsonWriter.Serialize(this);
	
			return json; 
		}
	}

	public enum AdShowResult {
		Failed,
		Skipped,
		Completed,
	}
}
