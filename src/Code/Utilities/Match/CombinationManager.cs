using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Groups line matches into combinations. A new line joins, and may merge, every combination
/// holding a same-typed tile that it shares or touches.
/// </summary>
public class CombinationManager<T>
{
	/** A collection of grouped matches, such as one of the three shapes method.
	 * Ex - Combinations[0] could be a horizontal match as shown below with a length 5. this would be a "Bar" shape
	 * m m m m m ##
	 * ##########
	 * 
	 * Combinations[0] could be a vertical match as shown below with a length 5
	 * m#
	 * m#
	 * m#
	 * m#
	 * m#
	 * 
	 * Combinations[1-whatever] could be another match in a row or column. Ex - Start of a "Cube" shape
	 * m m m#
	 * m#####
	 **/

	public List<Combination<T>> Combinations { get; private set; } // the combinations and lengths of the matches found during a triple match analysis
	protected readonly GameBoard<T> gameBoard; // Relationship to the GameBoard containing tiles
	private readonly List<Combination<T>> connectedCombinations; // matches connected by tiles

	public CombinationManager(GameBoard<T> board)
	{
		gameBoard = board;
		Combinations = new List<Combination<T>>();
		connectedCombinations = new List<Combination<T>>();
	}
	
	/// <summary>
	/// Add a combination from a vertical or horizontal match
	/// </summary>
	/// <param name="startTile">the first tile of the match</param>
	/// <param name="matchCount">number of tiles in the match (full)</param>
	/// <param name="xDir">-1(left),0,1(right)</param>
	/// <param name="yDir">-1(up),0,1(down)</param>
	public void AddCombination(GameTile<T> startTile, int matchCount, int xDir, int yDir, GameBoard<T>.GetCubeTypeDelegate getType)
	{
		LineMatch<T> newMatch = new LineMatch<T>();

		int x = (int)startTile.X;
		int y = (int)startTile.Y;
		
		for (int i = 0; i < matchCount; i++)
		{
			// Tiles run from startTile in the given direction, so all matchCount positions must
			// lie on the board.
			newMatch.Tiles.Add(gameBoard[x + xDir * i, y + yDir * i]);
		}

		//do we connect this match to an existing set?
		if (!tryConnectWithCurrentCombinations(newMatch, getType))
		{
			Combination<T> comb = new Combination<T>();
			comb.Matches.Add(newMatch);
			Combinations.Add(comb);
		}
	}

	/// <summary>
	/// Clears all combinations.
	/// This is used if they are discovered INSIDE the animation area to avoid problems caused by windows appearing in the 
	/// middle of falling animation
	/// </summary>
	public void Clear()
	{
		Combinations.Clear();
	}

	private bool tryConnectWithCurrentCombinations(LineMatch<T> match, GameBoard<T>.GetCubeTypeDelegate getType)
	{
		// Scratch list reused on every call. Its first entry is the combination that survives a
		// merge.
		connectedCombinations.Clear();

		//check for any tiles in the match that are adjoining a matching tile in a combination
		foreach (GameTile<T> tile in match.Tiles)
		{
			addToConnectedCombination(tile, getType);
		}

		if (connectedCombinations.Count == 0)
			return false;

		// The new line joins the first connected combination found, in Combinations order.
		connectedCombinations[0].Matches.Add(match);
			
		//now remove any other connected combinations - we have found a complex combination
		if (connectedCombinations.Count > 1)
			mergeConectedCombinations();
		
		return true;
	}

	private void mergeConectedCombinations()
	{
		// Every other connected combination is folded into the first and dropped from
		// Combinations. One new line can therefore fuse two shapes into one.
		for (int i = 1; i < connectedCombinations.Count; i++)
		{
			foreach (LineMatch<T> match in connectedCombinations[i].Matches)
				connectedCombinations[0].Matches.Add(match);
			Combinations.Remove(connectedCombinations[i]);
		}
	}

	private void addToConnectedCombination(GameTile<T> tileToCheck, GameBoard<T>.GetCubeTypeDelegate getType)
	{
		int type = getType(tileToCheck);
		foreach (Combination<T> existing in Combinations)
		{
			// Skipping combinations already found keeps each from being listed twice, which would
			// copy its lines twice on merge.
			if (connectedCombinations.Contains(existing))
				continue;

			foreach (LineMatch<T> existingMatch in existing.Matches)
			{
				bool found = false;
				foreach (GameTile<T> itemInExistingMatch in existingMatch.Tiles)
				{
					// A connection needs the same cube type plus a shared or adjacent tile;
					// adjacency is whatever GameTile.IsAdjacentTo reports.
					if (getType(itemInExistingMatch) == type && (tileToCheck.IsSameTile(itemInExistingMatch) || tileToCheck.IsAdjacentTo(itemInExistingMatch)))
					{
						connectedCombinations.Add(existing);
						found = true;
						break;
					}
				}
				if (found)
					break;
			}
		}
	}
}
