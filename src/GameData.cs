/*
 * A ScriptableObject asset of key/value settings that are persisted as strings in PlayerPrefs. On
 * first access the singleton loads the GameData asset from Resources and initializes it once,
 * which loads each entry's stored value or its default. Every Set call stores the text, mirrors
 * UI-flagged entries to UIDataManager and writes PlayerPrefs at once.
 */
using UnityEngine;
 
public class GameData : ScriptableObject
{
	[System.Serializable]
	public class GameMetaData
	{
		public bool isUIData;
		public string gameDataKey = string.Empty;
		public string gameDataDefault = string.Empty;

		private string gameDataValue = string.Empty;

		public GameMetaData(){}

		public void Set(int value)
		{
			gameDataValue = value.ToString();
			Save();
		}

		public void Set(float value)
		{
			gameDataValue = value.ToString();
			Save();
		}

		public void Set(bool value)
		{
			gameDataValue = value.ToString();
			Save();
		}

		public void Set(string value)
		{
			gameDataValue = value;
			Save();
		}

		public override string ToString()
		{
			return gameDataValue;
		}

		/// <summary>
		/// Parsing failures return 0; ToFloat and ToBool likewise fall back to 0f and false.
		/// </summary>
		public int ToInt()
		{
			int i = 0;
			int.TryParse(gameDataValue, out i);
			return i;
		}

		public float ToFloat()
		{
			float f = 0f;
			float.TryParse(gameDataValue, out f);
			return f;
		}

		public bool ToBool()
		{
			bool b = false;
			bool.TryParse(gameDataValue, out b);
			return b;
		}

		public void Load()
		{
			gameDataValue = PlayerPrefs.GetString(gameDataKey, gameDataDefault);

			if(isUIData)
			{
				UIDataManager.Instance.ChangeValue(gameDataKey, gameDataValue);
			}
		}

		public void Save()
		{
			if(isUIData)
			{
				UIDataManager.Instance.ChangeValue(gameDataKey, gameDataValue);
			}


			PlayerPrefs.SetString(gameDataKey, gameDataValue);
			// Flushing on every Set writes each change to disk immediately.
			PlayerPrefs.Save();
		}
	}


	private bool initialized = false;

	public GameMetaData[] gameMetaData = new GameMetaData[0];

	public GameData(){}

	private static GameData _instance = null;
	public static GameData Instance
	{
		get {
			if(_instance == null)
			{
				_instance = Resources.Load<GameData>("GameData");
				_instance.Initialize();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Exact-match scan that returns null for an unknown key, so callers must check the result
	/// before calling Set or Load.
	/// </summary>
	public GameMetaData this[string key]
	{
		get {
			for(int i = 0; i < gameMetaData.Length; i++)
			{
				if(gameMetaData[i].gameDataKey.Equals(key))
				{
					return gameMetaData[i];
				}
			}

			return null;
		}
	}

	public void Initialize()
	{
		if(initialized)
		{
			return;
		}

		for(int i = 0; i < gameMetaData.Length; i++)
		{
			gameMetaData[i].Load();
		}

		initialized = true;
	}
}
