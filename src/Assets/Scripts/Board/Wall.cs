/*
 * A cube on a tile edge that can take several breaks. Start and Reset restore Level to MaxLevel.
 * Break runs Combine(0.5f), marks the wall as breaking and lowers Level. When updateCombined then
 * sees the wall destroyed, it revives it if levels remain. Static helpers map direction flags to
 * array slots and find the matching wall of the neighbouring cell.
 */
using UnityEngine;

public class Wall : Cube {
	/// <summary>
	/// Flags allow several sides in one value; the INDEX constants address single sides.
	/// </summary>
	[System.Flags]
	public enum Dir {
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8,
	}

	public const int INDEX_NONE = -1;
	public const int INDEX_LEFT = 0;
	public const int INDEX_RIGHT = 1;
	public const int INDEX_TOP = 2;
	public const int INDEX_BOTTOM = 3;

	public bool Unbreakable;
    public int MaxLevel;
	public int Level { get; protected set; }
	public bool IsBreaking { get; protected set; }

	protected override void Start() {
		base.Start();

		IsBreaking = false;
		Level = MaxLevel;
	}
	public override void Reset() {
		base.Reset();

		IsBreaking = false;
		Level = MaxLevel;
	}

	public virtual void Break()
	{
		if (Unbreakable)
			return;

		Combine(0.5f);
		IsBreaking = true;

		Level--;
	}

	protected override void updateCombined()
	{
		base.updateCombined();

		// Only destruction caused by Break is undone. With MaxLevel 3, the wall survives two
		// breaks and stays destroyed after the third, when Level reaches 0.
		if (IsBreaking && IsDestroyed)
		{
			IsBreaking = false;
			if (Level > 0)
				IsDestroyed = false;

            transform.rotation = Quaternion.identity;
		}
	}

	public override string ToString () {
		return Unbreakable ? "-" : Level.ToString();
	}
	
	public static int DirToIndex(Dir wall) {
		switch (wall) {
			case Dir.None: return INDEX_NONE;
			case Dir.Left: return INDEX_LEFT;
			case Dir.Right: return INDEX_RIGHT;
			case Dir.Top: return INDEX_TOP;
			case Dir.Bottom: return INDEX_BOTTOM;
			// Combined flags such as Left|Top map to INDEX_NONE.
			default: return INDEX_NONE;
		}
	}

	/// <summary>
	/// The Left wall of (x,y) is the Right wall of (x-1,y), and the Top wall is the Bottom wall of
	/// (x,y-1).
	/// </summary>
	public static void GetOppositeWall(Dir wall, int x, int y, out Dir oppositeWall, out int oppositeX, out int oppositeY) {
		switch (wall) {
		case Dir.Left:
			oppositeWall = Dir.Right;
			oppositeX = x - 1;
			oppositeY = y;
			break;
		case Dir.Right:
			oppositeWall = Dir.Left;
			oppositeX = x + 1;
			oppositeY = y;
			break;
		case Dir.Top:
			oppositeWall = Dir.Bottom;
			oppositeX = x;
			oppositeY = y - 1;
			break;
		case Dir.Bottom:
			oppositeWall = Dir.Top;
			oppositeX = x;
			oppositeY = y + 1;
			break;
		default:
			// None or combined flags have no single opposite.
			throw new System.ArgumentOutOfRangeException("wall");
		}
	}
}
