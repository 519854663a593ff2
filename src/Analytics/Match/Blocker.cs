/*
 * A Cube that takes several hits before it is gone. Start and Reset set Level to MaxBlockerLevel,
 * and each Break plays the combine and lowers Level by one. updateCombined then clears IsDestroyed
 * again while levels remain, so the same object survives until its last hit.
 */
using UnityEngine;


public class Blocker : Cube
{
	public enum TileLayer
	{
		Top,
		Cube,
		Lower,
		Bottom
	};

	// This can be edited in the editor
	public int MaxBlockerLevel;
	public bool BreakableByBlast,
		BreakableByCombineRadius,
		IsStationary,
		IsCombinable;
	public int ScorePerHit;
	public TileLayer Layer = TileLayer.Top;

	public int Level { get; protected set; }
	
	public bool IsBreaking { get; protected set; }
	
	public override int Score { get { return ScorePerHit; } }



	protected override void Start()
	{
		base.Start();

		IsBreaking = false;
		Level = MaxBlockerLevel;
	}

	public override void Reset()
	{
		base.Reset();

		IsBreaking = false;
		Level = MaxBlockerLevel;
	}


	/// <summary>
	/// Returns ScorePerHit on every hit, not only the last one.
	/// </summary>
	public virtual int Break(float delay = 0)
	{
		Combine(delay);
		IsBreaking = true;

		Level--;
		return Score;
	}

	protected override void updateCombined()
	{
		base.updateCombined();

		if (IsBreaking && IsDestroyed)
		{
			IsBreaking = false;
			
			// With MaxBlockerLevel 3, the first two breaks leave Level at 2 and then 1, so the
			// blocker is revived. The third leaves Level at 0, and IsDestroyed stays set.
			if (Level > 0)
			{
				IsDestroyed = false;
			}
			
			// Reset the rotation after breaking
			transform.rotation = Quaternion.identity;
		}
	}

	public override string ToString()
	{
		return "B:" + Level;
	}
}
