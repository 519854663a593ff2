using UnityEngine;

/** This is optimized for small state machines.
 * For larger state machines, see http://gamedevelopment.tutsplus.com/tutorials/finite-state-machines-theory-and-implementation--gamedev-11867 **/
public class CubeStateMachine : MonoBehaviour
{
	/// <summary>
	/// Each value must match an animation state name exactly.
	/// </summary>
	public const string STATE_DEFAULT = "Spawn"; // Must have a corresponding animation name
	public const string STATE_IDLE = "Idle";
	public const string STATE_SELECT = "Select";
	public const string STATE_PICK = "Pick";
	public const string STATE_DROP = "Drop";
	public const string STATE_HOLD = "Hold";
	public const string STATE_MOVE = "Move";
	public const string STATE_SWITCH = "Switch";
    public const string STATE_COMBINE = "Combine";
	public const string STATE_BLAST = "Blast";
	public const string STATE_FALL = "Fall";
	public const string STATE_BUMP = "Bump";
	public const string STATE_SLIDE = "Slide";
	public const string STATE_TELEPORT_IN = "TeleportIn";
	public const string STATE_TELEPORT_OUT = "TeleportOut";
	public const string STATE_SHUFFLE = "Shuffle";
	public const string STATE_HINT = "Hint";
	public const string STATE_WIGGLE = "Wiggle";
	/// <summary>
	/// Layer indices passed to ChangeState and GetCurrentState.
	/// </summary>
	public const int LAYER_BASE = 0;
	public const int LAYER_EFFECT = 1;
	
	/** Define state controllers when creating the TileView Prefabs to dictate individual animations.
	 * See Cube Prefab for an example. **/
	private StateController[] stateControllers;
	
	/// <summary>
	/// The base methods here do nothing; subclasses supply the actual animation behaviour.
	/// </summary>
	public virtual void Reset()
	{
	}
	
	/** Pass states into this method to get animation. Different Layers can be animated **/
	public virtual void ChangeState(string newState, int layer)
	{
	}

	/** Get the state at a given layer **/
	public virtual string GetCurrentState(int layer)
	{
		// An empty string means no state is known at this level.
		return string.Empty;
	}

	public override string ToString()
	{
		return string.Empty;
	}
}
