/*
 * Exposes an inspector-assigned particle system and main game object through read-only properties.
 */
using UnityEngine;

public class DCViewObject : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem particleView;

	[SerializeField]
	private GameObject mainView;

	public ParticleSystem ParticleView
	{
		get { return particleView; }
	}

	public GameObject MainView
	{
		get { return mainView; }
	}
}
