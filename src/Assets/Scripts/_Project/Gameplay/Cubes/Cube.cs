using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// An object standing on a board tile: a cube, a blocker or a wall.
/// Combining turns it for COMBINE_DURATION seconds, after which it is destroyed.
/// </summary>
public class Cube : MonoBehaviour {
	public const float COMBINE_DURATION = 0.25f;

	public int Type;
	public int ScorePerCube;

	public virtual int Score { get { return ScorePerCube; } }

	public bool IsDestroyed { get; protected set; }
	public bool IsCombining { get; protected set; }
	public bool IsHidden { get; set; }

	protected float combineDelay;
	protected float combineTime;

	protected virtual void Start() {
	}

	protected virtual void Update() {
		if (IsCombining)
			updateCombined();
	}

	public virtual void Reset() {
		IsDestroyed = false;
		IsCombining = false;
		IsHidden = false;
		combineDelay = 0f;
		combineTime = 0f;
		ResetMovement();
		transform.localRotation = Quaternion.identity;
	}

	// Starts combining after delay seconds.
	public void Combine(float delay) {
		combineDelay = delay;
		combineTime = 0f;
		IsCombining = true;
	}

	public void Kill() {
		IsCombining = false;
		IsDestroyed = true;
	}

	// Stops the tweens still moving this cube.
	public void ResetMovement() {
		foreach (Tweener tweener in HOTween.GetTweenersByTarget(transform, true)) {
			HOTween.Kill(tweener);
		}
	}

	// Advances the combine animation; when it ends the cube is destroyed.
	protected virtual void updateCombined() {
		if (!IsCombining)
			return;

		if (combineDelay > 0f) {
			combineDelay -= Time.deltaTime;
			return;
		}

		combineTime += Time.deltaTime;
		transform.localRotation = Quaternion.Euler(0f, 0f, 360f * Mathf.Clamp01(combineTime / COMBINE_DURATION));

		if (combineTime >= COMBINE_DURATION) {
			IsCombining = false;
			IsDestroyed = true;
		}
	}
}
