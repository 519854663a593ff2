using System.Collections.Generic;
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
	public int CurrentState { get; private set; }
	public int PreviousState { get; private set; }

	public float TimeSinceLastTransition { get; private set; }
	public int LastTransitionFrame { get; private set; }
	/// <summary>
	/// Exact zero holds from a transition until this component's next Update adds time.
	/// </summary>
	public bool JustTriggeredTransition { get { return TimeSinceLastTransition == 0.0f; } }

	private Animator animator;

	private Dictionary< int, List<int> > validTransitions;

	protected virtual Animator getAnimator()
	{
		return GetComponentInChildren<Animator>();
	}

	protected virtual int getDefaultState()
	{
		// Default state is the hash of "idle", so the Animator state must carry that name.
		return Animator.StringToHash("idle");
	}
	
	// Use this for initialization
	void Start() 
	{
		animator = getAnimator();
		
		CurrentState = getDefaultState();
		PreviousState = 0;
		
		// Starts large so JustTriggeredTransition is false and the start counts as long past.
		TimeSinceLastTransition = 1000.0f; // Big value unless otherwise updated
		
		validTransitions = new Dictionary< int, List<int>>();
	}


	// Update is called once per frame
	void Update() 
	{
		
		TimeSinceLastTransition += M3Time.deltaTime;
	}
	
	/** Define a valid animation state transition **/
	public void AddTransition(int fromState, int toState)
	{
		if (validTransitions.ContainsKey(fromState))
		{
			validTransitions[fromState].Add(toState);
		}
		else
		{
			List<int> newList = new List<int>();
			newList.Add(toState);
			validTransitions.Add(fromState, newList);
		}
	}
	
	/** Animate to the next state **/
	public void TriggerTransition(int toState)
	{
		transitionToState(toState);
		// Passes the state hash as a trigger id, so the Animator needs a trigger named like the
		// state.
		animator.SetTrigger(toState);
	}

	public void TriggerTransition(int toState, string triggerName)
	{
		transitionToState(toState);
		animator.SetTrigger(triggerName);
	}

	/** Invoke a specific state via CrossFade. Can be used in case of skipping transitions) **/
	public void JumpToState(int toState, float transitionDuration)
	{
		transitionToState(toState);
		// CrossFade takes a normalized transition duration and bypasses trigger conditions.
		animator.CrossFade(toState, transitionDuration);
	}

	private void transitionToState(int toState)
	{
		PreviousState = CurrentState;
		CurrentState = toState;
		TimeSinceLastTransition = 0.0f;
		LastTransitionFrame = Time.frameCount;
	}
}
