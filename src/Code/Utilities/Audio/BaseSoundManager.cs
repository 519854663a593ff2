/*
 * Plays, pauses, stops and fades Sound entries, keyed by an int hash. Awake only creates an empty
 * dictionary, so a subclass must fill it. Any unknown hash throws KeyNotFoundException from the
 * indexer. Fades run as coroutines on this component and step the volume once per frame until it
 * reaches its bound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseSoundManager : MonoBehaviour {
	protected Dictionary<int, Sound> soundsLookup;

	protected virtual void Awake()
	{
		soundsLookup = new Dictionary<int, Sound>();
	}

	public virtual void Play(int nameHash)
	{
		soundsLookup[nameHash].Play();
	}

	public virtual void Pause(int nameHash)
	{
		soundsLookup[nameHash].Pause();
	}

	public virtual void Stop(int nameHash)
	{
		soundsLookup[nameHash].Stop();
	}

	public virtual void FadeIn(int nameHash, float fadeSpeed)
	{
		soundsLookup[nameHash].Play();
		// The routine resets the volume to zero and calls Play again, which can pick another
		// random clip.
		StartCoroutine(fadeInRoutine(nameHash, fadeSpeed));
	}

	public virtual void FadeOut(int nameHash, float fadeSpeed)
	{
		StartCoroutine(fadeOutRoutine(nameHash, fadeSpeed));
	}

	private IEnumerator fadeInRoutine(int nameHash, float fadeSpeed)
	{
		Sound sound = soundsLookup[nameHash];
		
		sound.source.volume = 0.0f;
		
		sound.Play();

		while (sound.source.volume < 1f)
		{
			// Sound.UpdateFadeIn scales by deltaTime, so a fadeSpeed of 2 reaches full volume in
			// about half a second.
			sound.UpdateFadeIn(fadeSpeed);
			yield return 0;
		}

		sound.source.volume = 1f;
	}

	private IEnumerator fadeOutRoutine(int nameHash, float fadeSpeed)
	{
		Sound sound = soundsLookup[nameHash];

		while (sound.source.volume > 0f)
		{
			sound.UpdateFadeOut(fadeSpeed);
			yield return 0;
		}
		
		sound.source.volume = 0.0f;
		
		// Stops the source once it is silent, so a faded-out sound does not keep playing at zero
		// volume.
		sound.Stop();
	}
}
