/*
 * Drives a bubble bomb through named tween sequences stored in a TweenCreatorBundle. SpawnBubble
 * waits for the delay, plays the spawn sequence, then moves the bubble to the target over 1.2
 * seconds while the jiggle sequence plays. PopBubble chains the two pop sequences. IsPlaying stays
 * true from the call until the last chained callback runs.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCBubbleBomb : MonoBehaviour 
{
	public const string BUBBLE_SPAWN = "BubbleSpawn";
	public const string BUBBLE_JIGGLE = "BubbleJiggle";
	public const string BUBBLE_POP = "BubblePop";
	public const string BUBBLE_POP1 = "BubblePop1";
	
	[SerializeField] private TweenCreatorBundle bundle;
	
	private bool isPlaying;
	public bool IsPlaying{ get{ return isPlaying; } }

	public void SpawnBubble(Vector3 targetWorldPos, float delay = 0f)
	{
		isPlaying = true;
		
		APLHOTweenTimer spawnTimer = new APLHOTweenTimer();
		spawnTimer.Start(delay, () => { 
			Play(BUBBLE_SPAWN, () =>{ 
				Sequence moveBubble = new Sequence(); 
				moveBubble.autoKillOnComplete = true; 
				TweenParms bubbleTween = new TweenParms(); 
				DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootBubbles", true, 0f);
				bubbleTween.Prop("position", targetWorldPos); 
				
				moveBubble.Append(HOTween.To(transform, 1.2f, bubbleTween)); 
				moveBubble.Play(); 
				
				// Jiggle starts as soon as the move begins, and isPlaying clears when the jiggle
				// ends, not when the move ends.
				Play(BUBBLE_JIGGLE, ()=>{
					isPlaying = false; }); }); });
	}
	
	public void PopBubble()
	{
		isPlaying = true;
		
		Play(BUBBLE_POP, ()=>{
			Play(BUBBLE_POP1, ()=> { isPlaying = false;  } ); });
	}
	
	/// <summary>
	/// Stops every bundle sequence first, so only one named sequence runs at a time. If the bundle
	/// or the id is missing, it returns without invoking the callback, and isPlaying stays set.
	/// </summary>
	private void Play(string bundleId, TweenDelegate.TweenCallback callback = null)
	{
		if(bundle == null)
			return;
	
		bundle.StopAllSequences();
	
		TweenCreator sequence = bundle.GetSequence(bundleId);
		
		if(sequence == null)
			return;
	
		sequence.BeginSequence(callback);
	}
	
	public void Dispose()
	{
		bundle.StopAllSequences();
		Destroy(bundle);
	}
}
