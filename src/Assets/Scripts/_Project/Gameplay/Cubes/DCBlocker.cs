using UnityEngine;
using Holoville.HOTween;
using ObjectiveId = Object_LevelGoalData.ObjectiveId;

/// <summary>
/// A cage or obstacle on a board tile, broken level by level; multiplying ones spread to neighbouring tiles.
/// </summary>
public class DCBlocker : Blocker {
	// Set when a multiplying blocker took a hit this turn, so that it does not spread.
	public static bool isAMultiplyingBlockerBroken = false;

	public bool BreakableByCombine;
	public bool IsMultiplying;

	// The prefab a multiplying blocker spreads as.
	[System.NonSerialized]
	public Transform blockerPrefab;

	public ParticleData.ParticleType BreakCageParticle;
	public GameObject BreakParticle;

	[SerializeField]
	private ObjectiveId objectiveId;

	[SerializeField]
	private Sprite iconSprite;

	private Sequence throb;

	public ObjectiveId ObjectiveIdProperty {
		get {
			return objectiveId;
		}
	}

	public Sprite IconSprite {
		get {
			return iconSprite;
		}
	}

	// Beats loops times to draw the eye to the blocker.
	public void ThrobMe(int loops) {
		if (throb != null) {
			throb.Kill();
		}
		throb = BCAssetUtils.AnimateBeating(gameObject, loops, delegate() {
			throb = null;
		});
	}
}
