// Stand-in for Prime31's Google Cloud Messaging plug-in: a plain stand-in; there is no device, so register never gets a
// registration id and registrationSucceededEvent is never raised.
using System;
using UnityEngine;

public static class GoogleCloudMessaging
{
	public static void register(string gcmSenderId)
	{
		Debug.Log("[GoogleCloudMessaging] register " + gcmSenderId + ": no device, no registration id");
	}
}

public static class GoogleCloudMessagingManager
{
	public static event Action<string> registrationSucceededEvent;
}
