/*
 * Acts as a restartable countdown. Start tweens the object's own duration field over dur seconds
 * inside a HOTween Sequence, only to get an OnComplete callback when the time runs out.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class APLHOTweenTimer
{
    Sequence timer = new Sequence();
    public float duration;

    public APLHOTweenTimer()
    {
        
    }

    public void Start(float dur, TweenDelegate.TweenCallback callback = null)
    {
       Stop();
       timer = new Sequence();
       timer.autoKillOnComplete = true;

       TweenParms parms = new TweenParms();
       parms.Prop("duration", dur);
        if(callback != null) parms.OnComplete(callback);

       timer.Append(HOTween.To(this, dur, parms));
       timer.Play();
    }

    public void Pause()
    {
        timer.Pause();
    }

    public void Resume()
    {
        timer.Play();
    }

    public void Stop()
    {
      // Completed sequences are auto-killed, so only a running or paused timer is killed here.
      if(!timer.isComplete)
      {
        timer.Kill();
      }
    }
}
