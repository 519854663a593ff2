/*
 * A sound system stored as a ScriptableObject asset, loaded from Resources on first access to
 * Instance. It resolves sound keys to AudioClips through the serialized soundDataList, caches each
 * loaded clip, and plays clips on pooled GameObjects that each carry a SoundInstanceManager. One
 * of those objects is held as the music player, with its own volume that ignores the listener
 * volume; SFX volume is the global AudioListener volume. Finished one-shot objects return through
 * StoreAudioObject to a queue for reuse, while looping objects are destroyed instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : ScriptableObject {
    private static SoundManager _instance;

    [System.Serializable()]
    public class SoundData {
        public string soundKey; 
        public string soundFile;
        public bool isCached;
    }

    private GameObject musicGameObject = null;
    /// <summary>
    /// A pool of deactivated non-looping sound objects; entries compare equal to null if their
    /// object was destroyed, and GetSoundObject skips those.
    /// </summary>
    private Queue<GameObject> soundObjectList = new Queue<GameObject>();
    
    private float bgmVolume = 1;
    private Dictionary<string, AudioClip> audioClipAssets = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Active looping SFX by sound key, so each key loops on at most one object.
    /// </summary>
    private Dictionary<string, GameObject> audioLoop = new Dictionary<string, GameObject>();

    /// <summary>
    /// Names of clips currently playing as unique SFX; SoundInstanceManager removes a name once the
    /// clip's delay plus length has elapsed.
    /// </summary>
    public List<string> playingSfx = new List<string>();

    public string resourceLocation = string.Empty;
    public SoundData[] soundDataList = new SoundData[0];



    #region Static Public Methods
    public static SoundManager Instance {
        get {
            if( _instance == null ) {
                // An empty location loads the asset named SoundManager from the Resources root; if
                // no such asset exists, Resources.Load returns null and Instance stays null.
                LoadData(string.Empty);
            }
            return _instance;
        }
    }
    public static void LoadData(string location) {
        if (_instance != null) {
            return;
        }
        _instance = Resources.Load( location + "SoundManager", typeof(SoundManager) ) as SoundManager;
    }
    #endregion

    #region Public Properties

    public float BGMVolume {
        get {
            return bgmVolume;
        }
        set {
            // Clamped to 0..1, so 1.5 becomes 1. The value is also pushed to the live music
            // source, which is why tweening this property changes what is heard.
            bgmVolume = Mathf.Clamp(value, 0, 1);
            if( this.musicGameObject != null ) {
                musicGameObject.audio.volume = bgmVolume;
            }
        }
    }

    public float SFXVolume {
        get {
            return AudioListener.volume;
        }
        set {
            AudioListener.volume = Mathf.Clamp(value, 0, 1);
        }
    }
    #endregion
    #region Public Methods
    public virtual void PlayBGM(string soundKey) {
		// The music object is created lazily from the pool and set to ignore the listener volume,
		// so SFXVolume changes do not reach the music.
		if( this.musicGameObject == null ) {
            musicGameObject = GetSoundObject();
            musicGameObject.name = "BGMObject";
            musicGameObject.audio.ignoreListenerVolume = true;
            musicGameObject.audio.volume = bgmVolume;
		}
		SoundInstanceManager soundInstanceManager = musicGameObject.GetComponent<SoundInstanceManager>();
		// Loops with delay -1, so SoundInstanceManager skips the pool-return timer and keeps the
		// object across scene loads.
		soundInstanceManager.Play(GetAudioClip(soundKey), true, -1, 1);
	}

    public void StopBGM() {
        if (this.musicGameObject != null) {
            musicGameObject.audio.Stop();
            // The music source loops, so StoreAudioObject destroys it rather than pooling it, and
            // the next PlayBGM creates a fresh object.
            StoreAudioObject(musicGameObject);
            this.musicGameObject = null;
        }
    }


    public bool IsPlayingBGM() {
        if (musicGameObject != null) {
            if (musicGameObject.audio != null)
                return musicGameObject.audio.isPlaying;
            else
                return false;
        } else {
            return false;
        }
    }

	public void Pause() {
		if (this.musicGameObject != null) {
			this.musicGameObject.audio.Pause();
		}
		AudioListener.pause = true;
	}
	
	public void Unpause() {
		if (this.musicGameObject != null) {
			this.musicGameObject.audio.Play();
		}
		AudioListener.pause = false;
	}

    public bool PlaySFX(string soundKey, bool playUnique, float delay = 0, float pitch = 1) {
        AudioClip audioClip = GetAudioClip(soundKey);
        // With playUnique, an unknown key or a clip already listed in playingSfx returns false and
        // nothing plays. Without it, the call reports true even for a null clip, which only sends
        // its object back to the pool.
        if (playUnique) {
            if (audioClip != null && !playingSfx.Contains(audioClip.name)) {
                GetSoundObject().GetComponent<SoundInstanceManager>().Play(audioClip, false, delay, pitch);
                playingSfx.Add(audioClip.name);
                return true;
            }
        } else {
            GetSoundObject().GetComponent<SoundInstanceManager>().Play(audioClip, false, delay, pitch);
            return true;
        }
        return false;
    }

    public void PlayLoopSFX(string soundKey, float pitch = 1) {
        // A key that is already looping is ignored, so repeated calls do not stack instances.
        if( audioLoop.ContainsKey(soundKey) ) {
            return;
        }
		GameObject go = GetSoundObject();
        go.GetComponent<SoundInstanceManager>().Play(GetAudioClip(soundKey), true, 0, pitch);
        audioLoop.Add(soundKey, go);
    }

    public void StopLoopSFX(string soundKey) {
        if (!audioLoop.ContainsKey(soundKey)) {
            return;
        }
        Instance.StoreAudioObject(audioLoop[soundKey]);
        audioLoop.Remove(soundKey);
    }

	private GameObject GetSoundObject() {
		GameObject go = null;
        // Reused objects get their SFX settings restored, including the name, listener-volume flag
        // and half volume. A new object gets only a SoundInstanceManager, whose RequireComponent
        // adds the AudioSource, so it plays at the AudioSource's default volume rather than 0.5.
        while (soundObjectList.Count > 0) {
            go = soundObjectList.Dequeue();
            if (go == null) {
                continue;
            } else {
                go.SetActive(true);
                go.name = "SFXObject";
                go.audio.ignoreListenerVolume = false;
                go.audio.volume = .5f;
                return go;
            }
        }
		go = new GameObject("SFXObject");
		go.AddComponent<SoundInstanceManager>();
		return go;
	}
	
    public AudioClip GetAudioClip(string soundKey) {
        // Clips load from Resources at resourceLocation/soundFile on first request and are cached
        // by key. A missing file is cached as null, so later requests return null without loading
        // again.
        if (audioClipAssets.ContainsKey(soundKey)) {
            return audioClipAssets[soundKey];
        }

        for (int i = 0; i < soundDataList.Length; i++) {

            if (soundDataList[i].soundKey == soundKey) {
                AudioClip clip = Resources.Load(resourceLocation + "/" + soundDataList[i].soundFile, typeof(AudioClip)) as AudioClip;
                audioClipAssets.Add(soundKey, clip);
                return clip;
            }
        }
        if (!DiggyCubesGameScene.DISABLE_LOGS) {
            Debug.LogWarning(soundKey + " Not found!");
        }
        return null;
    }

	public void StoreAudioObject(GameObject gobj) {
        if (gobj == null) {
            return;
        }
        gobj.SetActive(false);
        // Looping sources, meaning music and loop SFX, are destroyed; non-looping ones are
        // deactivated and queued for GetSoundObject.
        if (gobj.GetComponent<AudioSource>().loop) {
            Destroy(gobj);
        } else {
			soundObjectList.Enqueue(gobj);
        }
	}

    public void PreCacheSounds() {
        // Loads every clip flagged isCached ahead of time, so its first play does not wait on
        // Resources.Load.
        for (int i = 0; i < soundDataList.Length; i++) {
            if (soundDataList[i].isCached) {
                GetAudioClip(soundDataList[i].soundKey);
            }
        }
    }
    #endregion

}
