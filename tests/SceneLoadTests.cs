using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SceneProbe : MonoBehaviour
{
	public static List<string> calls = new List<string>();
	public UILabel label;
	public SceneProbe other;

	void Awake() { calls.Add(name + " Awake"); }
	void Start() { calls.Add(name + " Start"); }
}

// Scene and prefab files written into a data folder of the test's own (UNITY_DATA_PATH).
public class SceneLoadTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "DiggyCubesScenes-" + Guid.NewGuid().ToString("N"));

	public SceneLoadTests()
	{
		Write("Scenes/First.txt", "Keeper\n  + DontDestroyOnLoad\nA\n  + SceneProbe\n  Label\n    + UILabel\n      text = hello\nB\n  + SceneProbe\n    other = A\n    label = A/Label\n");
		Write("Scenes/Second.txt", "Confirm\n  + DCConfirmScreen\n");
		Write("Resources/Prefabs/Box.txt", "Box\n  + SceneProbe\n    label = Lid\n  Lid\n    localPosition = 0 2 0\n    + UILabel\n      text = lid\n");
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
		EngineHost.Reset();
		SceneProbe.calls.Clear();
	}

	void Write(string path, string text)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, path)));
		File.WriteAllText(Path.Combine(data, path), text);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
		Directory.Delete(data, true);
	}

	[Fact]
	public void AwakesRunBeforeStartsAndValuesAndReferencesAreSet()
	{
		EngineHost.LoadScene("First");
		Assert.Equal(new[] { "A Awake", "B Awake" }, SceneProbe.calls);
		EngineHost.Frame();
		Assert.Equal(new[] { "A Awake", "B Awake", "A Start", "B Start" }, SceneProbe.calls);
		SceneProbe a = GameObject.Find("A").GetComponent<SceneProbe>(), b = GameObject.Find("B").GetComponent<SceneProbe>();
		Assert.Same(a, b.other);
		Assert.Equal("hello", b.label.text);
	}

	[Fact]
	public void EmptyFieldsGetPlaceholdersAndAGameScriptsPlaceholderWaits()
	{
		EngineHost.LoadScene("First");
		SceneProbe a = GameObject.Find("A").GetComponent<SceneProbe>();
		Assert.Equal("other", a.other.name);
		Assert.Same(a.transform, a.other.transform.parent);
		Assert.False(a.other.gameObject.activeSelf);
		Assert.Same(a.other, a.other.other);
		Assert.DoesNotContain("other Awake", SceneProbe.calls);
		Assert.True(a.label.gameObject.activeInHierarchy);

		EngineHost.LoadScene("Second");
		DCConfirmScreen confirm = GameObject.Find("Confirm").GetComponent<DCConfirmScreen>();
		confirm.Initialize("Spend 5 gold?");
		Assert.Equal("Spend 5 gold?", GameObject.Find("Confirm/confirmLabel").GetComponent<UILabel>().text);
		Assert.NotNull(confirm.transform.Find("bundle").GetComponent<TweenCreatorBundle>());
	}

	[Fact]
	public void ObjectsKeptByDontDestroyOnLoadSurviveASceneChange()
	{
		EngineHost.LoadScene("First");
		EngineHost.Frame();
		AsyncOperation loading = Application.LoadLevelAsync("Second");
		Assert.NotNull(GameObject.Find("A"));
		EngineHost.Frame();
		Assert.True(loading.isDone);
		Assert.Equal("Second", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("Keeper"));
		Assert.Null(GameObject.Find("A"));
		Assert.NotNull(GameObject.Find("Confirm"));
	}

	[Fact]
	public void APrefabLoadedByPathIsInstantiatedAsACopy()
	{
		GameObject prefab = Resources.Load("Prefabs/Box") as GameObject;
		Assert.Same(prefab, Resources.Load<GameObject>("Prefabs/Box"));
		Assert.Null(GameObject.Find("Box"));
		Assert.Empty(SceneProbe.calls);

		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Assert.Equal(new[] { "Box(Clone) Awake" }, SceneProbe.calls);
		UILabel lid = copy.GetComponent<SceneProbe>().label;
		Assert.Same(copy.transform, lid.transform.parent);
		Assert.Equal("lid", lid.text);
		Assert.Equal(new Vector3(0, 2, 0), lid.transform.localPosition);
		lid.text = "open";
		Assert.Equal("lid", prefab.GetComponent<SceneProbe>().label.text);
	}
}
