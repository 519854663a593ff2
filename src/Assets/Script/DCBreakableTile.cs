using UnityEngine;

/// <summary>
/// A tile broken level by level (sand, rock...); counts the breaks of a turn for its sound.
/// </summary>
public class DCBreakableTile : DCTile
{
	#region Public Members
	public int bonusScoreOnFullBreak;

	public static int SandBreakCount
	{
		get;
		private set;
	}
	#endregion

	#region Private Fields
	private float yOffset;
	#endregion

	#region Static Functions
	public static void ResetSandBreakCount()
	{
		SandBreakCount = 0;
	}
	#endregion

	#region Public Functions
	public override void Collect()
	{
		base.Collect();
		SandBreakCount++;
	}

	// The board's vertical offset, for the break animations.
	public void SetYOffset(float offset)
	{
		yOffset = offset;
	}
	#endregion

	#region Private Functions
	protected override void PlayCollectionGameObjectAnimation()
	{
		if (Level > 0 && collectionGameObjectAnimationNames.Count >= Level && !string.IsNullOrEmpty(collectionGameObjectAnimationNames[Level - 1]))
		{
			ParticleManager.Instance.PlayGameObjectAnimation(
				collectionGameObjectAnimationNames[Level - 1],
				(int)transform.localPosition.x,
				(int)transform.localPosition.y,
				yOffset
			);
		}
	}
	#endregion
}
