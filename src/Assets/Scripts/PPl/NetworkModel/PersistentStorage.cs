using UnityEngine;

// Device wide values that outlive accounts, kept in PlayerPrefs
public static class PersistentStorage
{
	public static bool Exists(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	// Returns true when the key did not exist and the value was stored
	public static bool SetStringIfNotExist(string key, string value)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return false;
		}

		SetString(key, value);
		return true;
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}
