using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	[SerializeField]
	private bool oneInstanceInGame = true;

	void Start ()
	{
		// Counts active objects with this name, including this one. A second match means a copy
		// already exists, so this object is destroyed instead of kept across scene loads.
		GameObject[] arrayOInstances = GameObject.FindObjectsOfType<GameObject> ();
		int oInstancesCount = 0;
		foreach (GameObject sceneObject in arrayOInstances)
		{
			if (sceneObject.name == name)
			{
				oInstancesCount++;
			}

			// If we have two instances, we don't need to iterate more
			if (oInstancesCount >= 2)
			{
				break;
			}
		}

		if (oInstancesCount < 2)
		{
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
