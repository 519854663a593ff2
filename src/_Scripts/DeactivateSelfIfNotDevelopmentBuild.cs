/*
 * Turns its own game object off in Awake unless running a development build.
 */
using UnityEngine;

public class DeactivateSelfIfNotDevelopmentBuild : MonoBehaviour 
{

	void Awake ()
	{
		if (!Debug.isDebugBuild)
		{
			gameObject.SetActive (false);
		}
	}

}
