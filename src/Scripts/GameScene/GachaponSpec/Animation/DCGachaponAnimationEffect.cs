/*
 * Scene component that turns a gachapon effect on and off: it shows or hides an optional sprite
 * and plays or stops particle systems assigned in the inspector, and it fires collision bursts
 * separately.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCGachaponAnimationEffect : MonoBehaviour
{
	[SerializeField] SpriteRenderer sprite;

	[SerializeField] List<ParticleSystem> particleSystems;

	[SerializeField] List<ParticleSystem> collisionParticles;

	public DCGachaponAnimationEffect()
	{
	}

	public void ActivateEffect()
	{
		if (sprite != null)
		{
			sprite.enabled = true;
		}

		for (int i = 0; i < particleSystems.Count; i++)
		{
			particleSystems[i].Play();
		}
	}

	public void DeactivateEffect()
	{
		if (sprite != null)
		{
			sprite.enabled = false;
		}

		for (int i = 0; i < particleSystems.Count; i++)
		{
			particleSystems[i].Stop();
		}
	}

	public void PlayCollisionParticles()
	{
		for (int i = 0; i < collisionParticles.Count; i++)
		{
			// Each collision system is turned to -90 degrees on z, stopped if still playing and
			// replayed, so every call starts the burst over.
			collisionParticles[i].gameObject.transform.eulerAngles = new Vector3( 0f, 0f, -90f );

			if(collisionParticles[i].isPlaying)
			{
				collisionParticles[i].Stop();
			}

			collisionParticles[i].enableEmission = true;
			 
			collisionParticles[i].Play();
		}
	}


}
