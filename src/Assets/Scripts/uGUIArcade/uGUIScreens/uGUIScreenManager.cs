using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class uGUIScreenManager : MonoBehaviour
{
	[SerializeField] private Transform uiRoot;
	[SerializeField] private string firstScreen;
	[SerializeField] private string screenPrefabLocation = "UI/Screens";

	private Dictionary<string, uGUIScreen> loadedScreens = new Dictionary<string, uGUIScreen>();

	private static uGUIScreenManager instance;

	public static uGUIScreenManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		if (uiRoot == null)
		{
			uiRoot = transform;
		}

		uGUIScreen[] sceneScreens = uiRoot.GetComponentsInChildren<uGUIScreen>(true);
		for (int i = 0; i < sceneScreens.Length; i++)
		{
			if (!loadedScreens.ContainsKey(sceneScreens[i].name))
			{
				loadedScreens.Add(sceneScreens[i].name, sceneScreens[i]);
			}
		}
	}

	void Start()
	{
		if (!string.IsNullOrEmpty(firstScreen))
		{
			Show(firstScreen);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public uGUIScreen GetLoadedScreenInstance(string screenName)
	{
		uGUIScreen screen;
		if (loadedScreens.TryGetValue(screenName, out screen) && screen != null)
		{
			return screen;
		}

		GameObject prefab = Resources.Load(screenPrefabLocation + "/" + screenName) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("uGUIScreenManager: no screen named " + screenName);
			return null;
		}

		GameObject screenObject = Instantiate(prefab) as GameObject;
		screenObject.name = screenName;
		screenObject.transform.SetParent(uiRoot, false);
		screenObject.SetActive(false);

		screen = screenObject.GetComponent<uGUIScreen>();
		loadedScreens[screenName] = screen;
		return screen;
	}

	public void PreInstantiateScreen(string screenName)
	{
		GetLoadedScreenInstance(screenName);
	}

	public uGUIScreen GetActiveScreen(string screenName)
	{
		uGUIScreen screen;
		if (loadedScreens.TryGetValue(screenName, out screen) && screen != null && screen.IsDisplayed)
		{
			return screen;
		}
		return null;
	}

	public bool IsSomebodyAnimating()
	{
		foreach (uGUIScreen screen in loadedScreens.Values)
		{
			if (screen != null && screen.IsAnimating)
			{
				return true;
			}
		}
		return false;
	}

	public void Show(string screenName, bool hideOtherScreens = true)
	{
		uGUIScreen screen = GetLoadedScreenInstance(screenName);
		if (screen == null)
		{
			return;
		}

		if (hideOtherScreens)
		{
			HideDisplayedScreens(screen);
		}

		screen.transform.SetAsLastSibling();
		screen.Show();
	}

	public void AnimationSafeShow(string screenName)
	{
		StartCoroutine(AnimationSafeShowRoutine(screenName));
	}

	private IEnumerator AnimationSafeShowRoutine(string screenName)
	{
		uGUIScreen screen = GetLoadedScreenInstance(screenName);
		if (screen == null)
		{
			yield break;
		}

		while (IsSomebodyAnimating())
		{
			yield return null;
		}

		HideDisplayedScreens(screen);

		while (IsSomebodyAnimating())
		{
			yield return null;
		}

		if (!screen.IsDisplayed)
		{
			screen.transform.SetAsLastSibling();
			screen.Show();
		}
	}

	private void HideDisplayedScreens(uGUIScreen except)
	{
		List<uGUIScreen> screens = new List<uGUIScreen>(loadedScreens.Values);
		for (int i = 0; i < screens.Count; i++)
		{
			if (screens[i] != null && screens[i] != except && screens[i].IsDisplayed)
			{
				screens[i].Hide();
			}
		}
	}
}
