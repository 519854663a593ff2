using UnityEngine;
using JsonFx.Json;

public class PPLSDKConfig
{
	private const string ConfigResourceName = "PPLSDKConfig";

	public enum Servers
	{
		Staging,
		Production
	}

	private static PPLSDKConfig instance;

	public Servers TargertServer = Servers.Staging;
	public string StagingServer = "https://bubblecubes-test.example";
	public string ProductionServer = "https://bubblecubes-prod.example";
	public string AssetServer = "https://bubblecubes-test.example/assets";
	public bool DebugAssetServer;
	public string WebplayerVersion = "1.00.00";
	public bool AdsTestMode = true;
	public string GCMSenderId = string.Empty;
	public float HeartCooldown = 1800f;
	public int FacebookProfileSize = 128;
	public double DaysFriendIdle = 3d;
	public bool ThreadedFBPictureSave;
	public string PlusMaxHeartBoosterName = "plus_max_heart";

	// Settings come from Resources/PPLSDKConfig (a JSON text asset); a missing asset keeps the defaults above
	public static PPLSDKConfig inst
	{
		get
		{
			if (instance == null)
			{
				TextAsset asset = Resources.Load<TextAsset>(ConfigResourceName);
				if (asset != null && !string.IsNullOrEmpty(asset.text))
				{
					instance = JsonReader.Deserialize<PPLSDKConfig>(asset.text);
				}
				else
				{
					Debug.LogWarning("PPLSDKConfig: no " + ConfigResourceName + " settings found in Resources, using defaults");
				}

				if (instance == null)
				{
					instance = new PPLSDKConfig();
				}
			}
			return instance;
		}
	}
}
