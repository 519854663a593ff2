/*
 * Plays either a key pickup or an unlock effect, chosen by the serialized isKey flag; only the
 * fields for the chosen role are used. Reset stops the matching animation and particles and sets
 * the sprites back to full opacity. For a lock, it also hides the unlock sprite and shows the lock
 * sprite and background. Play starts the clip and particles and keeps IsPlaying true for the
 * clip's length, or for 1.5 seconds when no clip is assigned.
 */
using UnityEngine;
using System.Collections;

public class DCLockAndKeyAnimation : MonoBehaviour 
{
    [SerializeField] private SpriteRenderer keyMain;
    [SerializeField] private SpriteRenderer keyBg;
    [SerializeField] private Animation keyAnimation;
    [SerializeField] private ParticleSystem keyParticle;
    
    [SerializeField] private SpriteRenderer lockMain;
    [SerializeField] private SpriteRenderer unlockSprite;
    [SerializeField] private SpriteRenderer lockSprite;
    [SerializeField] private SpriteRenderer lockBg;
    [SerializeField] private Animation unlockAnimation;
    [SerializeField] private ParticleSystem unlockParticle;
    
    [SerializeField] private bool isKey;
    public bool IsKeyAnimation { get { return isKey; } }

    private bool isPlaying;
    public bool IsPlaying { get { return isPlaying; } }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is added or reset
    /// from the inspector.
    /// </summary>
    public void Reset()
    {
        if(isKey)
        {
            ResetKey();
        }
        else
        {
            ResetLock();
        }
    }
    
    private void ResetKey()
    {     
        keyAnimation.Stop();
        keyParticle.Stop();
        keyParticle.gameObject.SetActive(false);
        
        // Only alpha is changed; each sprite keeps its own RGB.
        Color keyColor = this.keyMain.color;
        keyColor.a = 1;
        this.keyMain.color = keyColor;
        
        keyColor = this.keyBg.color;
        keyColor.a = 1;
        this.keyBg.color = keyColor;
    }
    
    
    private void ResetLock()
    {     
        unlockAnimation.Stop();
        unlockParticle.Stop();
        unlockParticle.gameObject.SetActive(false);
        
        Color keyColor = this.unlockSprite.color;
        keyColor.a = 1;
        this.unlockSprite.color = keyColor;
        // The alpha is set back to 1 before hiding, so the unlock sprite is fully opaque the next
        // time it is shown.
        unlockSprite.gameObject.SetActive(false);
        
        this.lockSprite.gameObject.SetActive(true);
        this.lockBg.gameObject.SetActive(true);
        
        keyColor = this.lockSprite.color;
        keyColor.a = 1;
        this.lockSprite.color = keyColor;
        
        keyColor = this.lockBg.color;
        keyColor.a = 1;
        this.lockBg.color = keyColor;
        
        keyColor = this.lockMain.color;
        keyColor.a = 1;
        this.lockMain.color = keyColor;
    }
    
    public void Play()
    {
        this.isPlaying = true;
        float length = 1.5f;
        
        if(isKey)
        {
            keyAnimation.Play();
            this.keyParticle.gameObject.SetActive(true);
            keyParticle.Play();    
            
            // Uses the default clip's length so that IsPlaying clears when the key animation ends.
            length = keyAnimation.clip == null ? length : keyAnimation.clip.length;
        }
        else
        {
            unlockAnimation.Play();
            this.unlockParticle.gameObject.SetActive(true);
            unlockParticle.Play();
            
            length = unlockAnimation.clip == null ? length : unlockAnimation.clip.length;
        }

        StartCoroutine( WaitForUnlockToFinish(length));
    }
    
    /// <summary>
    /// Only clears the flag after the wait; it does not stop the animation or the particles.
    /// </summary>
    private IEnumerator WaitForUnlockToFinish(float duration)
    {
        yield return new WaitForSeconds(duration);
        this.isPlaying = false;
    }
}
