/*
 * A game-side wrapper over the shared SoundManager that checks the player's music and SFX settings
 * in PlayerPrefs before playing. The BGM methods track the last started track in currentBgm, skip
 * a request for the track already playing, and reset the volume to the default. The success and
 * failure jingles dip the music instead of replacing it. A HOTween sequence fades BGMVolume to 0
 * over one second, holds it at 0 for the clip's length while the jingle plays as an SFX, then
 * fades back to the volume captured at the start.
 */
using UnityEngine;

public class DCSoundManager {

    #region Singleton
    /// <summary>
    /// The volume applied each time a new background track starts.
    /// </summary>
    private const float BGM_VOLUME_DEFAULT = 0.25f;

    private static DCSoundManager _INSTANCE;

    private string currentBgm = string.Empty;

    private DCSoundManager() { }

    public static DCSoundManager GetInstance() {
        if (_INSTANCE == null) {
            _INSTANCE = new DCSoundManager();
        }
        return _INSTANCE;
    }
    #endregion

    public void PlayInGameBGM() {
        var bgmName = "BGMMain";
        if(IsMusicOn())
        if (!SoundManager.Instance.IsPlayingBGM() || currentBgm != bgmName ) {
            currentBgm = bgmName;
            SoundManager.Instance.PlayBGM( bgmName );
            SoundManager.Instance.BGMVolume = BGM_VOLUME_DEFAULT;
        }
    }

    public void PlayAdventureMapBgm() {
        var bgmName = "BGMAdventure";
        if(IsMusicOn())
            if (!SoundManager.Instance.IsPlayingBGM() || currentBgm != bgmName ) {
                currentBgm = bgmName;
                SoundManager.Instance.PlayBGM( bgmName );
                SoundManager.Instance.BGMVolume = BGM_VOLUME_DEFAULT;
            }
    }

    public bool IsMusicOn()
    {
        // A missing key counts as 1, so music is on until the setting is saved as another value;
        // IsSfxOn follows the same rule.
        var option = PlayerPrefs.GetInt("MusicSettings", 1);
        return option == 1;
    }

    public bool IsSfxOn()
    {
        var option = PlayerPrefs.GetInt("SFXSettings", 1);
        return option == 1;
    }

    public void StopOceanCubesBGM() {
        SoundManager.Instance.StopBGM();
    }

    public void PlaySfx(string pSoundKey, bool playUnique = true, float pDelay = 0) {
        if(IsSfxOn())
            SoundManager.Instance.PlaySFX( pSoundKey , playUnique, pDelay);
    }

    public void PlayRandomCubeTap() {
        // The integer Random.Range excludes its upper bound, so the result is 1, 2 or 3 and the
        // default case is not reached.
        switch (Random.Range(1,4)) {
        case 1:
            PlaySfx("CubeTap1");
            break;
        case 2:
            PlaySfx("CubeTap2");
            break;
        case 3:
            PlaySfx("CubeTap3");
            break;
        default:
            PlaySfx("CubeTap1");
            break;
        }
        
    }

    public void BGMSuccess() {
        if (IsMusicOn())
        if (!SoundManager.Instance.IsPlayingBGM() || currentBgm != "BGMSuccess") {
            var bgm = "BGMSuccess";
            var bgmLength = SoundManager.Instance.GetAudioClip(bgm).length;
            // Captured before the fade so the last step can restore the volume the music had when
            // the jingle started.
            var currentVolume = SoundManager.Instance.BGMVolume;
            Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence();
            sequence.Append( Holoville.HOTween.HOTween.To(SoundManager.Instance, 1f, new Holoville.HOTween.TweenParms().Prop("BGMVolume", 0)) );
            // OnStart fires when this zero-to-zero hold begins, so the jingle starts right after
            // the fade-out. playUnique false lets it play even while the same clip name is still
            // tracked.
            sequence.Append( Holoville.HOTween.HOTween.To(SoundManager.Instance, bgmLength, new Holoville.HOTween.TweenParms().Prop("BGMVolume", 0).OnStart(()=>{
                SoundManager.Instance.PlaySFX(bgm, false);
            }) ) );
            
            sequence.Append( Holoville.HOTween.HOTween.To(SoundManager.Instance, 1f, new Holoville.HOTween.TweenParms().Prop("BGMVolume", currentVolume)) );

            sequence.Play();
        }
    }

    public void BGMFailed() {
        var bgm = "BGMFailed";
        var bgmLength = SoundManager.Instance.GetAudioClip(bgm).length;
        var currentVolume = SoundManager.Instance.BGMVolume;
        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence();
        sequence.Append( Holoville.HOTween.HOTween.To(SoundManager.Instance, 1f, new Holoville.HOTween.TweenParms().Prop("BGMVolume", 0)) );
        // Unlike BGMSuccess, this jingle goes through PlaySfx, so it follows the SFX setting
        // rather than the music setting, and the music dip happens either way.
        sequence.Append( Holoville.HOTween.HOTween.To(SoundManager.Instance, bgmLength, new Holoville.HOTween.TweenParms().Prop("BGMVolume", 0).OnStart(()=>{
            PlaySfx(bgm);
        }) ) );

        sequence.Append( Holoville.HOTween.HOTween.To(SoundManager.Instance, 1f, new Holoville.HOTween.TweenParms().Prop("BGMVolume", currentVolume)) );

        sequence.Play();

    }

    public void BGMCutscene() {
        var bgmName = "BGMCutscene";
        if(IsMusicOn())
            if (!SoundManager.Instance.IsPlayingBGM() || currentBgm != bgmName ) {
                currentBgm = bgmName;
                SoundManager.Instance.PlayBGM( bgmName );
                SoundManager.Instance.BGMVolume = BGM_VOLUME_DEFAULT;
            }
    }
}
