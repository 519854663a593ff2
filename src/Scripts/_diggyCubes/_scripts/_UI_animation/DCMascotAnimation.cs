/*
 * Plays a mascot's legacy animation clips. PlayFlip plays the flip clip and a sound, then returns
 * to idle after the clip's length. PlayDive plays the dive clip and, after its length, moves the
 * mascot to a far off-screen position. The didFlip flag is cleared by a dive, so a pending return
 * to idle finds it false and leaves the dive in place.
 */
using UnityEngine;
using System.Collections;

public class DCMascotAnimation : MonoBehaviour 
{
    [SerializeField] private Animation anim;
    private string IDLE_NAME = "Puffer_idle";
    private string FLIP_NAME = "PufferFlip_anim";
    private string DIVE_NAME = "PufferSwimAway";

    private bool didFlip = false;

    public void PlayIdle()
    {
        bool showMascot = true;
        if(showMascot)
            this.anim.Play(IDLE_NAME);
    }

    public void PlayFlip()
    {
        bool showMascot = true;
        
        if(showMascot)
        {
            this.didFlip = true;
            this.anim.Play(FLIP_NAME);
            DCSoundManager.GetInstance().PlaySfx("SFXMascot", true, 0f);
            
            // The Animation must contain a clip with this name, since its length is read directly.
            StartCoroutine( DelayIdle(this.anim.GetClip(FLIP_NAME).length));
        }
    }
    
    private IEnumerator DelayIdle(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Checks didFlip so that a dive started during the flip is not replaced by idle.
        if(this.didFlip)
        	this.PlayIdle();
    }

    public void PlayDive()
    {
        bool showMascot = true;
        
        if(showMascot)
        {
            this.didFlip = false;
            StopCoroutine("DelayIdle");
            this.anim.Play(DIVE_NAME);
            
            StartCoroutine( MoveOutOfScreen(this.anim.GetClip(DIVE_NAME).length));
        }
        else
        {
            MoveOutOfScreen(0);
        }
    }
    
    private IEnumerator MoveOutOfScreen(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Moves the mascot to world position (-1000, -1000, -2) instead of disabling it.
        this.transform.position = new Vector3(-1000, -1000, -2);
    }
    
}
