using System;

/// <summary>
/// A position on the GameBoard and the object that stands on it.
/// </summary>
public class GameTile<T>
{
	#region Public Members
	public uint X { get; private set; }
	public uint Y { get; private set; }

	public T UserData;

	public uint TargetX { get; private set; }
	public uint TargetY { get; private set; }
	#endregion

	public GameTile(uint x, uint y, T userData)
	{
		X = x;
		Y = y;
		UserData = userData;
		TargetX = x;
		TargetY = y;
	}

	#region Public Functions
	// Sets the position this tile's content goes to, e.g. on a shuffle.
	public void SetTarget(uint x, uint y)
	{
		TargetX = x;
		TargetY = y;
	}

	public bool IsSameTile(GameTile<T> other)
	{
		return other != null && X == other.X && Y == other.Y;
	}

	// True for the four tiles sharing a side with this one.
	public bool IsAdjacentTo(GameTile<T> other)
	{
		if (other == null)
			return false;

		int dx = Math.Abs((int)X - (int)other.X);
		int dy = Math.Abs((int)Y - (int)other.Y);
		return dx + dy == 1;
	}

	public override string ToString()
	{
		return "(" + X + ", " + Y + ")";
	}
	#endregion
}
