/*
 * Defines the shapes of a match. LineMatch is a run of tiles in one row or column, and Combination
 * groups the line matches that touch into a single shape. Combination reports its tile total,
 * whether it mixes vertical and horizontal lines, and which tile touches the most other lines.
 */
using System.Collections.Generic;

public class LineMatch<T>
{
	public List<GameTile<T>> Tiles; // List of tiles forming the line

	public LineMatch()
	{
		Tiles = new List<GameTile<T>>();
	}

	public bool IsVertical()
	{
		// A list with zero or one tile passes both the vertical and horizontal checks.
		for (int i = 1; i < Tiles.Count; i++)
		{
			if (Tiles[0].X != Tiles[i].X)
				return false;
		}
		return true;
	}

	public bool IsHorizontal()
	{
		for (int i = 1; i < Tiles.Count; i++)
		{
			if (Tiles[0].Y != Tiles[i].Y)
				return false;
		}
		return true;
	}

}

public class Combination<T>
{
	public List<LineMatch<T>> Matches; // The matches making up the combination

	public Combination()
	{
		Matches = new List<LineMatch<T>>();
	}
	
	public int Count
	{
		get
		{
			int count = 0;
			foreach (LineMatch<T> match in Matches)
			{
				// A tile shared by crossing lines is counted once for each line it belongs to.
				count += match.Tiles.Count;
			}
			return count;
		}
	}

	public bool IsLorT
	{
		get
		{
			bool v = false;
			bool h = false;
			foreach (LineMatch<T> match in Matches)
			{
				// Vertical is tested first, so a single-tile line only counts as vertical.
				if (match.IsVertical())
					v = true;
				else if (match.IsHorizontal())
					h = true;
			}
			return v && h;
		}
	}

	public GameTile<T> findIntersectionTile()
	{
		int maxConnections = 0;
		GameTile<T> result = null;

		foreach (LineMatch<T> match in Matches)
		{
			foreach (GameTile<T> tile in match.Tiles)
			{
				int connectCount = 0;

				int x = (int)tile.X;
				int y = (int)tile.Y;

				// Only neighbours that lie in the shape but not in this tile's own line are
				// counted. For an L made of (0,0)-(2,0) and (0,0)-(0,2), the corner scores 1 and
				// every other tile scores 0.
				if (isInCombination(x + 1, y) && !isInLineMatch(match, x + 1, y))
					connectCount++;

				if (isInCombination(x - 1, y) && !isInLineMatch(match, x - 1, y))
					connectCount++;

				if (isInCombination(x, y + 1) && !isInLineMatch(match, x, y + 1))
					connectCount++;

				if (isInCombination(x, y - 1) && !isInLineMatch(match, x, y - 1))
					connectCount++;

				//this is a cross - don't do any other tile
				if (connectCount == 4)
					return tile;

				// A strict comparison keeps the first tile on a tie. A single straight line leaves
				// the result null.
				if (connectCount > maxConnections)
				{
					maxConnections = connectCount;
					result = tile;
				}
			}
		}
		return result;
	}

	private bool isInCombination(int x, int y)
	{
		foreach (LineMatch<T> match in Matches)
		{
			if (isInLineMatch(match, x, y))
				return true;
		}
		return false;
	}

	private bool isInLineMatch(LineMatch<T> match, int x, int y)
	{
		foreach (GameTile<T> tile in match.Tiles)
		{
			if (tile.X == x && tile.Y == y)
				return true;
		}
		return false;
	}

	public System.Collections.IEnumerable AllTiles()
	{
		foreach (LineMatch<T> match in Matches)
		{
			foreach (GameTile<T> tile in match.Tiles)
			{
				// Shared tiles are yielded once per line, as plain objects.
				yield return tile;
			}
		}
		
	}
}
