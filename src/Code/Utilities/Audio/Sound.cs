/*
 * Holds the clip variants for one sound and plays them through a single AudioSource. Fades move
 * the volume by fadeSpeed per second and clamp it to the range 0 to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound 
{
	public string name;
	public AudioClip[] clips;

	public AudioSource source;

	public void Play()
	{
		// The int Range excludes its upper bound, so any clip index can come up. With an empty
		// array it returns 0, and clips[0] then throws.
		int index = UnityEngine.Random.Range(0, clips.Length);
		
		Play(index);
	}

	public void Play(int index)
	{
		source.clip = clips[index];
		source.Play();
	}

	public void Pause()
	{
		source.Pause();
	}

	public void Stop()
	{
		source.Stop();
	}

	public bool IsPlaying 
	{
		get 
		{
			return source.isPlaying;
		}
	}

	public void UpdateFadeIn(float fadeSpeed)
	{
		source.volume += Time.deltaTime * fadeSpeed;
		source.volume = Mathf.Clamp(source.volume, 0f, 1f);
	}

	public void UpdateFadeOut(float fadeSpeed)
	{
		source.volume -= Time.deltaTime * fadeSpeed;
		source.volume = Mathf.Clamp(source.volume, 0f, 1f);
	}
}
