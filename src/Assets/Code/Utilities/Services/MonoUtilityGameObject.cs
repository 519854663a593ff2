using UnityEngine;

namespace NorneRel.Utilities.Mono
{
	/** This class is just a placeholder so that the MonoUtility can create a GameObject and attach a mono script to it **/
	public class MonoUtilityGameObject : MonoBehaviour
	{
		void Awake()
		{
			// Keeps the host and its coroutines alive across scene loads.
			GameObject.DontDestroyOnLoad(this.gameObject);
		}

		void OnDestroy()
		{
			StopAllCoroutines();
		}
	}
}
