using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

public static class FileManager
{
	private static string saveGameFolderName = "SaveGame";
	private static Func<string> getSocialUserIdCallback;
	private static bool debugMode;

	public static void SetSaveGameFolderName(string folderName)
	{
		if (!string.IsNullOrEmpty(folderName))
		{
			saveGameFolderName = folderName;
		}
	}

	public static void SetCallbacks(Func<string> getSocialUserId)
	{
		getSocialUserIdCallback = getSocialUserId;
	}

	public static void SetDebugMode(bool isDebugMode)
	{
		debugMode = isDebugMode;
	}

	public static string GetSaveGamePath()
	{
		return Path.Combine(Application.persistentDataPath, saveGameFolderName);
	}

	public static string GetSocialUserId()
	{
		if (getSocialUserIdCallback == null)
		{
			return null;
		}

		try
		{
			return getSocialUserIdCallback();
		}
		catch (Exception)
		{
			return null;
		}
	}

	// Reads a file shipped with the game (relative to StreamingAssets); null when it is missing
	public static string LoadAppFile(string relativePath)
	{
		string path = Path.Combine(Application.streamingAssetsPath, relativePath);
		if (debugMode)
		{
			Debug.Log("FileManager.LoadAppFile: " + path);
		}

		if (!File.Exists(path))
		{
			Debug.LogError("FileManager.LoadAppFile: file not found " + path);
			return null;
		}
		return File.ReadAllText(path);
	}

	// Reads a JSON settings asset from Resources, else from StreamingAssets; default when neither exists
	public static T LoadJson<T>(string name)
	{
		string json = null;
		TextAsset asset = Resources.Load<TextAsset>(name);
		if (asset != null)
		{
			json = asset.text;
		}
		else if (File.Exists(Path.Combine(Application.streamingAssetsPath, name + ".json")))
		{
			json = LoadAppFile(name + ".json");
		}

		if (string.IsNullOrEmpty(json))
		{
			if (debugMode)
			{
				Debug.LogWarning("FileManager.LoadJson: no data for " + name);
			}
			return default(T);
		}
		return JsonReader.Deserialize<T>(json);
	}
}
