/*
 * Starts the GameObject's default Animation clip secondsAdvanced seconds in, so copies of one
 * animation can run out of step. It requires an Animation component with a clip.
 */
using UnityEngine;

public class DCAnimationOffsetTool : MonoBehaviour 
{
	private Animation targetAnimation;
	
	[SerializeField]
	private float secondsAdvanced;
	
	private void Awake()
	{
		targetAnimation = gameObject.GetComponent<Animation>();
	}
	
	private void Start () 
	{
		targetAnimation[targetAnimation.clip.name].time = secondsAdvanced;
	}
}
