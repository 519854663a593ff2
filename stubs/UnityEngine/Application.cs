// Stand-in for the Unity engine's application services: Application, PlayerPrefs (in a file), Resources, Screen, SystemInfo, Security, Social.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Application
	{
		static string projectRoot, tempPersistent;

		// The folder holding DiggyCubes.sln, found by walking up from the program's folder (or the working folder).
		internal static string ProjectRoot
		{
			get
			{
				if (projectRoot != null) return projectRoot;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null && projectRoot == null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "DiggyCubes.sln"))) projectRoot = d.FullName;
				return projectRoot ?? (projectRoot = Directory.GetCurrentDirectory());
			}
		}

		// UNITY_DATA_PATH if set (read on each use), else src/Assets: the scenes, Resources and StreamingAssets are under it.
		public static string dataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				return string.IsNullOrEmpty(env) ? Path.Combine(ProjectRoot, "src", "Assets") : env;
			}
		}

		public static string streamingAssetsPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS");
				return string.IsNullOrEmpty(env) ? Path.Combine(dataPath, "StreamingAssets") : env;
			}
		}

		// UNITY_PERSISTENT_DATA if set (read on each use), else a temporary folder made once per process.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
				if (string.IsNullOrEmpty(path))
				{
					if (tempPersistent == null)
						tempPersistent = Path.Combine(Path.GetTempPath(), "DiggyCubes-" + Environment.ProcessId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
					path = tempPersistent;
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static string version = "1.0.0";
		public static int targetFrameRate = -1;
		public static event Action quitting;

		public static bool HasProLicense() { return false; }
		// The scene loads at the end of the frame (SceneFiles.cs).
		public static void LoadLevel(string name) { SceneFiles.Request(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneFiles.Request(levelName); }
		public static string loadedLevelName { get { return SceneFiles.activeScene; } }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void CancelQuit() { }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			if (quitting != null) quitting();
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Values are kept as "i:5", "f:1.5" or "s:text", so that a key holds one type as in Unity.
		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (path != loadedFrom)
				{
					loadedFrom = path;
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, char type)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = type + ":" + value;
			Save();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public class TextAsset : Object
	{
		byte[] data;
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text { get { return new StreamReader(new MemoryStream(data), true).ReadToEnd(); } }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = "";
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				MethodInfo m = EngineHost.FindMethod(type, message);
				if (m != null && m.GetParameters().Length == 0) m.Invoke(o, null);
			}
			return o;
		}
	}

	public class AsyncOperation : YieldInstruction, IDoneChecker
	{
		public bool isDone { get; internal set; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// A new run of the program loads its assets afresh.
		internal static void Reset() { loaded.Clear(); }

		public static string resourcesPath { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// A load as a GameObject, a component or untyped finds a prefab in src/Assets/Resources/<path>.txt (SceneFiles.cs);
		// a text asset is read from <path>.txt|.json|.bytes|.xml|.csv there; ScriptableObjects and AudioClips below; other asset types: null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return LoadScriptableObject(path, systemTypeInstance);
			if (systemTypeInstance == typeof(AudioClip)) return Cached("clip:" + path, () => new AudioClip { name = Path.GetFileName(path) });
			string prefab = Path.Combine(resourcesPath, path + ".txt");
			bool asPrefab = systemTypeInstance.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(systemTypeInstance);
			if (asPrefab && File.Exists(prefab))
			{
				GameObject root = (GameObject)Cached("prefab:" + prefab, () => SceneFiles.LoadPrefab(prefab));
				return root == null || systemTypeInstance.IsInstanceOfType(root) ? root : root.GetComponent(systemTypeInstance);
			}
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(resourcesPath, path + ext);
				if (File.Exists(file)) return Cached(file, () => new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file)));
			}
			return null;
		}

		// A ScriptableObject asset: src/Assets/Resources/<path>.json holding its serialized fields.
		static Object LoadScriptableObject(string path, Type type)
		{
			string file = Path.Combine(resourcesPath, path + ".json");
			if (!File.Exists(file)) return null;
			return Cached(file, () =>
			{
				ScriptableObject so = ScriptableObject.CreateInstance(type);
				Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), so);
				so.name = Path.GetFileName(path);
				return so;
			});
		}

		static Object Cached(string file, Func<Object> read)
		{
			Object asset;
			if (!loaded.TryGetValue(file, out asset) || !asset) loaded[file] = asset = read();
			return asset;
		}

		public static Object LoadAssetAtPath(string assetPath, Type type) { return null; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
	}

	public static class SystemInfo
	{
		// Stable for a persistent data folder: kept in a file there.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "DeviceUniqueIdentifier.txt");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}

		public static string deviceModel { get { return "StandIn Device"; } }
		public static string operatingSystem { get { return "Android OS 9 / API-28 (stand-in)"; } }
	}

	public static class Security
	{
		// No assembly verifies against the stand-in's keys.
		public static Assembly LoadAndVerifyAssembly(byte[] assemblyData, string authorizationKey)
		{
			Debug.LogWarning("Security.LoadAndVerifyAssembly: not verified");
			return null;
		}
	}

	// The platform's social services: nobody is signed in, so every request answers false.
	public static class Social
	{
		static readonly LocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }

		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}
