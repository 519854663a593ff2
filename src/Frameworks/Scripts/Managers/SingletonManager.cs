/*
 * On Awake, instantiates the debug display prefab, but only when no APLDebugDisplay instance
 * exists yet, so a second SingletonManager does not create a second copy.
 */
using UnityEngine;

public class SingletonManager : MonoBehaviour {
	[SerializeField] private ParticleManager	pMgrPrefab;
	[SerializeField] private APLDebugDisplay	debugDispPrefab;

	private void Awake() {
		if (APLDebugDisplay.Instance == null) {
			Instantiate(debugDispPrefab);
		}
	}
}
