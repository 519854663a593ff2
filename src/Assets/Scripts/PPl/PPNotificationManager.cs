/*
 * Registers the device with Google Cloud Messaging and posts the resulting token to the backend
 * once per user and game version. Init uses values in PersistentStorage to decide whether
 * registration is needed. The registration event then passes the token to
 * sendDeviceTokenToBackend, which writes those values on success so that later Init calls return
 * early.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using NorneRel;

public class PushNotificationManager : MonoBehaviour
{
	private const string registeredGameVersionKey = "RegisteredGameVersion";
	private const string registeredDeviceToken = "RegisteredDeviceToken";
	private const string doesAskForNotification = "DoesAskForNotification";

	private IBackendHandler backendHandler;
	private bool isDeviceTokenFound;

	public void Init(IBackendHandler backendHandler)
	{
		if(backendHandler == null)
		{
			return;
		}

		this.backendHandler = backendHandler;

		if (string.IsNullOrEmpty(PPLSDKConfig.inst.GCMSenderId)) 
		{
			return;
		}

		string registeredId = getRegisteredId();
		if(!string.IsNullOrEmpty(registeredId))
		{
			string isSentKey = getIsSentKey(backendHandler.GetUserID(), registeredId);
			int isSent = PersistentStorage.GetInt(isSentKey);
			// If a stored token has already been sent for this user, setup ends here. If a stored
			// token has not been sent yet, the method falls through and starts no new
			// registration.
			if(isSent > 0)
			{
				return;
			}
		}
		else
		{
			// Each call that reaches this branch adds another handler to the static event.
			GoogleCloudMessagingManager.registrationSucceededEvent += (string regId) => {
				DebugEx.Print(Channel.NotificationManager,"GCM Reg success : " + regId);
				sendDeviceTokenToBackend(regId);
			};
			GoogleCloudMessaging.register(PPLSDKConfig.inst.GCMSenderId);
		}
	}

	private void OnApplicationPause(bool pause) 
	{
	}

	private void Update()
	{
	}
	
	private string getRegisteredId()
	{
		string registeredGameVersion = PersistentStorage.GetString(registeredGameVersionKey);
		// After a game version change the stored token counts as absent, so Init registers again.
		if(registeredGameVersion != PPLSDK.GameVersion)
		{
			return string.Empty;
		}

		return PersistentStorage.GetString(registeredDeviceToken);
	}

	private void sendDeviceTokenToBackend(string deviceToken)
	{
		if(backendHandler == null)
		{
			return;
		}

		requestBody reqBody = new requestBody();
		reqBody.deviceId = deviceToken;
		reqBody.type = "android";

		string request = BackendURL.AddDeviceToken.Replace("{0}", backendHandler.GetUserID());
		DebugEx.Print(Channel.NotificationManager, "Sending DeviceToken " + deviceToken + " url:" + request);
		backendHandler.MakeBackendRequest(request, delegate(BackendResult result) {
			if(result.Success)
			{
				string isSentKey = getIsSentKey(backendHandler.GetUserID(), deviceToken);
				PersistentStorage.SetInt(isSentKey, 1);
				PersistentStorage.SetString(registeredGameVersionKey, PPLSDK.GameVersion);
				PersistentStorage.SetString(registeredDeviceToken, deviceToken);
				DebugEx.Print(Channel.NotificationManager, "Success to send devicetoken ");
			}
			else 
			{
				// Nothing is stored on failure, so the next Init call registers again.
				DebugEx.Print(Channel.NotificationManager, "Fail to send devicetoken ");
			}
		}, reqBody, IWWW2_HttpMethod.POST);
	}

	private string getIsSentKey(string userId, string registeredId)
	{
		// Example: user u1 and token abc give IsSent:u1:abc.
		return "IsSent:" + userId + ":" + registeredId;
	}

	internal class requestBody : IJsonSerializable
	{
		public string type;
		public string deviceId;

		public string ToJson ()
		{
			return JsonWriter.Serialize(this);
		}
	}
}
