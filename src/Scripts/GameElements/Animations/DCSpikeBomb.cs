/*
 * Fires a spike from the bomb toward a world point after a delay: it rotates to face the target,
 * plays a particle rocket and tweens the position there over 0.75 seconds with a quintic ease-in.
 * On arrival it hides the sprite, stops the particles and returns to its parent's origin, ready to
 * fire again. IsPlaying covers the whole span from TargetBlocker until arrival.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCSpikeBomb : MonoBehaviour 
{
	[SerializeField] private UI2DSprite spr;
	[SerializeField] private ParticleSystem bubbleRocket;

	private Sequence sequence;
	private bool isPlaying;
	public bool IsPlaying{ get{ return isPlaying; } }

	public void TargetBlocker(Vector3 target, float delay)
	{
		isPlaying = true;
		
		spr.enabled = true;
		APLHOTweenTimer spikeTimer = new APLHOTweenTimer();
		spikeTimer.Start(delay, ()=>{ FireSpike(target); });
	}	
	
	private void FireSpike(Vector3 target)
	{
        // The offsets go from the target to the bomb. With the +90 below, the sprite's local up
        // axis faces the target: a target straight below gives an angle of 90 and a rotation of
        // 180, and a target to the right gives 180 + 90, which is pointing right.
        float dx = transform.position.x - target.x;
        float dy = transform.position.y - target.y;
		
		// Mathf.Atan2 returns radians for a point, convert to degrees
		float angle = Mathf.Atan2(dy, dx) * 180 / Mathf.PI;

		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 90));
		
		bubbleRocket.Play();
		
		sequence = new Sequence();
		sequence.autoKillOnComplete = true;
		
		TweenParms attackTween = new TweenParms();
		
		DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", true, 0f);
		attackTween.Prop("position", target).Ease(EaseType.EaseInQuint);
		attackTween.OnComplete(()=>{ bubbleRocket.Stop();  spr.enabled = false; 
										transform.localPosition = Vector3.zero; isPlaying = false; });
	
		sequence.Append(HOTween.To(transform, 0.75f, attackTween));
		sequence.Play();
	}

	/// <summary>
	/// Finishes and kills this sequence and any other tweens on the transform, so their completion
	/// callbacks run before the particle object is destroyed.
	/// </summary>
	public void Dispose()
	{
		if(sequence != null)
		{
			sequence.Complete();
			sequence.Kill();
			sequence = null;
		}
		
		if(transform != null && HOTween.GetTweenersByTarget(transform, true) != null)
		{
			foreach( Tweener tween in HOTween.GetTweenersByTarget(transform, true))
			{
				tween.Complete();
				tween.Kill();
			}
		}
		
        bubbleRocket.Stop();
		Destroy(bubbleRocket.gameObject);
	}
}
