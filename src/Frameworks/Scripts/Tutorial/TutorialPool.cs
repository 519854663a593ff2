using System;
using System.Collections.Generic;
using JsonFx.Json;

public class TutorialPool
{
	private const string LEVEL_TUTORIALS_FILE	= "Tutorials/LevelTutorials.json";
	private const string MAP_TUTORIALS_FILE		= "Tutorials/MapTutorials.json";
	private const string EVENT_TYPE				= "Event";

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
		LevelTutorial[] levels = Load<LevelTutorial[]>(LEVEL_TUTORIALS_FILE);
		if (levels != null)
		{
			foreach (LevelTutorial tutorial in levels)
			{
				if (tutorial.tutorialType == EVENT_TYPE)
				{
					eventTutorials[tutorial.target] = tutorial;
				}
				else
				{
					levelTutorials[tutorial.target] = tutorial;
				}
			}
		}

		MapTutorialData[] maps = Load<MapTutorialData[]>(MAP_TUTORIALS_FILE);
		if (maps != null)
		{
			foreach (MapTutorialData tutorial in maps)
			{
				mapTutorials[tutorial.id] = tutorial;
			}
		}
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
