using System;
using System.Collections.Generic;
using JsonFx.Json;

public class TutorialPool
{
	private const string TUTORIALS_PATH	= "Tutorials/";
	private const string FILE_EXT			= ".json";

	private Dictionary<string, LevelTutorial>	levelTutorials	= new Dictionary<string, LevelTutorial>();
	private Dictionary<string, LevelTutorial>	eventTutorials	= new Dictionary<string, LevelTutorial>();
	private Dictionary<string, MapTutorialData>	mapTutorials	= new Dictionary<string, MapTutorialData>();

	private static TutorialPool instance;

	public static TutorialPool Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TutorialPool();
			}
			return instance;
		}
	}

	private TutorialPool()
	{
		foreach (LevelTutorial tutorial in LoadList<LevelTutorial>(GameConstants.LVL_TUTORIAL_LIST))
		{
			levelTutorials[tutorial.target] = tutorial;
		}

		foreach (LevelTutorial tutorial in LoadList<LevelTutorial>(GameConstants.EVT_TUTORIAL_LIST))
		{
			eventTutorials[tutorial.target] = tutorial;
		}

		foreach (MapTutorialData tutorial in LoadList<MapTutorialData>(GameConstants.MAP_TUTORIAL_LIST))
		{
			mapTutorials[tutorial.id] = tutorial;
		}
	}

	// A list file (Tutorials/<listName>.json) names the tutorials' files, each Tutorials/<name>.json, as the data managers' lists do.
	private static List<T> LoadList<T>(string listName) where T : class
	{
		List<T> tutorials = new List<T>();
		string[] names = Load<string[]>(TUTORIALS_PATH + listName + FILE_EXT);
		if (names == null)
		{
			return tutorials;
		}

		foreach (string name in names)
		{
			T tutorial = Load<T>(TUTORIALS_PATH + name + FILE_EXT);
			if (tutorial != null)
			{
				tutorials.Add(tutorial);
			}
		}
		return tutorials;
	}

	private static T Load<T>(string path) where T : class
	{
		string content = FileManager.LoadAppFile(path);
		if (string.IsNullOrEmpty(content))
		{
			return null;
		}

		JsonReader reader = new JsonReader(content.Trim());
		return reader.Deserialize<T>();
	}

	public LevelTutorial GetLevelTutorial(string target)
	{
		LevelTutorial tutorial;
		levelTutorials.TryGetValue(target, out tutorial);
		return tutorial;
	}

	public LevelTutorial GetEventTutorial(string target)
	{
		LevelTutorial tutorial;
		eventTutorials.TryGetValue(target, out tutorial);
		return tutorial;
	}

	public MapTutorialData GetMapTutorial(string id)
	{
		MapTutorialData tutorial;
		mapTutorials.TryGetValue(id, out tutorial);
		return tutorial;
	}

	public void ForEachLevelTutorial(Action<LevelTutorial> onLoop)
	{
		foreach (LevelTutorial tutorial in levelTutorials.Values)
		{
			onLoop(tutorial);
		}
	}

	public void ForEachEventTutorial(Action<LevelTutorial> onLoop)
	{
		foreach (LevelTutorial tutorial in eventTutorials.Values)
		{
			onLoop(tutorial);
		}
	}

	public void ForEachMapTutorial(Action<MapTutorialData> onLoop)
	{
		foreach (MapTutorialData tutorial in mapTutorials.Values)
		{
			onLoop(tutorial);
		}
	}
}
