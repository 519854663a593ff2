using System;
using UnityEngine;

public class UniqueIdentifiers
{
	private const string ADVERTISING_ID_KEY = "UniqueIdentifiers.AdvertisingId";

	private static UniqueIdentifiers instance;

	public static UniqueIdentifiers Inst
	{
		get
		{
			if (instance == null)
				instance = new UniqueIdentifiers();
			return instance;
		}
	}

	public string GetDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	// The install's advertising id: made once and kept, as the platform's resettable ad id
	public string GetAdvertisingID()
	{
		string advertisingId = PersistentStorage.GetString(ADVERTISING_ID_KEY);
		if (string.IsNullOrEmpty(advertisingId)) {
			advertisingId = Guid.NewGuid().ToString();
			PersistentStorage.SetString(ADVERTISING_ID_KEY, advertisingId);
		}
		return advertisingId;
	}
}
