using UnityEngine;

public class APLDebugDisplay : MonoBehaviour
{
	private static APLDebugDisplay instance;

	public static APLDebugDisplay Instance
	{
		get { return instance; }
	}

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
