/*
 * Plays one clip on the attached AudioSource and returns the object to SoundManager for reuse, at
 * once for a null clip or after a timer for one-shots; coroutines and OnDestroy remove the clip
 * name from playingSfx.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(AudioSource))]
public class SoundInstanceManager : MonoBehaviour {

	private string clipName;
	
	public void Play(AudioClip audioClip, bool loop, float delay, float pitch) {
        if( audioClip == null ) {
            SoundManager.Instance.StoreAudioObject(gameObject);
            return;
        }
		// A source that ignores listener volume and already holds this clip is left playing.
		if (audio.ignoreListenerVolume && audio.clip == audioClip ) {
			return;
		}

		audio.playOnAwake = false;
        audio.pitch = pitch;
        audio.clip = audioClip;
		audio.loop = loop;
		clipName = audioClip.name;
        audio.PlayDelayed(delay);
		if( delay >= 0 && !loop ) {
			// The timer is twice the delay plus the length; for example, a 0.5 s delay and a 2 s
			// clip give 5 s.
			StartCoroutine(StoreDelay((delay + audioClip.length) * 2));
		} else if( loop ) {
            // A looping sound persists across scene loads, and this code starts no store timer for
            // it.
            DontDestroyOnLoad(gameObject);
		}
		// The name is removed after one play length even for loops.
		StartCoroutine( DelayedAction( audioClip.length + delay, ()=>{ 
            SoundManager.Instance.playingSfx.Remove(audioClip.name);
        }) );
	}

	
	IEnumerator StoreDelay(float duration) {
		yield return new WaitForSeconds(duration);
		SoundManager.Instance.StoreAudioObject(gameObject);
	}

	void OnDestroy() {
		if( clipName != null ) {
			SoundManager.Instance.playingSfx.Remove(clipName);
		}
	}

    static IEnumerator DelayedAction(float secondsDelay, Action delayedAction) {
        yield return new WaitForSeconds(secondsDelay);
        delayedAction.Invoke();
    }
}
