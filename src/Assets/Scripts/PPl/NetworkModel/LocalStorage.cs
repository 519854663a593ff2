using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

// Keeps one JSON file per data type (or key) in the account's folder under the save game folder
public class LocalStorage : ILocalStorage
{
	private const string FileExtension = ".json";

	private readonly string accountId;

	public LocalStorage(string accountId)
	{
		this.accountId = accountId;
	}

	public T LoadUserData<T>(string key = null, bool createIfNotExist = true) where T : IUserData, new()
	{
		string path = getFilePath<T>(key);
		if (File.Exists(path))
		{
			try
			{
				T data = JsonReader.Deserialize<T>(File.ReadAllText(path));
				if (data != null)
				{
					return data;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("LocalStorage: cannot read " + path + ": " + e.Message);
			}
		}

		if (!createIfNotExist)
		{
			return default(T);
		}

		T newData = new T();
		newData.GenerateDefaultData();
		return newData;
	}

	public void SaveUserData<T>(T data, string key = null) where T : IUserData
	{
		if (data == null)
		{
			return;
		}

		string path = getFilePath<T>(key);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		string tempPath = path + ".tmp";
		File.WriteAllText(tempPath, JsonWriter.Serialize(data));
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		File.Move(tempPath, path);
	}

	private string getFilePath<T>(string key)
	{
		string fileName = string.IsNullOrEmpty(key) ? typeof(T).Name : key;
		return Path.Combine(Path.Combine(FileManager.GetSaveGamePath(), getFolderName()), fileName + FileExtension);
	}

	private string getFolderName()
	{
		string folder = accountId;
		if (string.IsNullOrEmpty(folder))
		{
			folder = FileManager.GetSocialUserId();
		}
		if (string.IsNullOrEmpty(folder))
		{
			folder = "Shared";
		}

		foreach (char invalid in Path.GetInvalidFileNameChars())
		{
			folder = folder.Replace(invalid, '_');
		}
		return folder;
	}
}
