/// <summary>
/// Finds groups of three or more connected tiles with the same cube type on a DCGameBoard. It scans
/// tiles column by column and grows each group breadth-first through adjacent tiles. Delegates
/// supply the board rules: which tiles are normal, which may join a cluster and which are caged. A
/// cluster made only of caged tiles is dropped. Found clusters are kept until the next
/// FindAllClusters or Clean, and later queries read from that list: the square test, the
/// surrounding ring, distance levels from a tile and a random pick.
/// </summary>
public class ClusterFinder<T>
{
	private System.Collections.Generic.List<ClusterMatch<T>> allClusters;
	private DCGameBoard<T> gameBoard;

	public ClusterFinder(DCGameBoard<T> board)
	{
		gameBoard = board;
		allClusters = new System.Collections.Generic.List<ClusterMatch<T>>();
	}

	public int ClusterCount
	{
		get { return allClusters.Count; }
	}

	public void FindAllClusters(GameBoard<T>.GetCubeTypeDelegate getType,  
								IsTileNormalDelegate isTileNormal,
                                CanBlockerBeInCluster isBlockerInCluster,
								TileIsCaged tileIsCaged)
	{
		ClearClusters();

		foreach (GameTile<T> tile in gameBoard.AllTilesByColumn())
		{
			// A tile already inside a found cluster is skipped, so each cluster is built once,
			// from its first tile in column order.
			if(!isTileNormal(tile))
				continue;

			if (IsTileInACluster(tile))
			{
				continue;
			}

			ClusterMatch<T> cluster = new ClusterMatch<T>();
			CompleteCluster(cluster, tile, getType, isTileNormal, isBlockerInCluster, tileIsCaged);

			// Groups of one or two tiles are discarded, and so are all-caged groups, which have
			// been emptied.
			if (cluster.Count > 2)
			{
				allClusters.Add(cluster);
			}
		}
	}

	public bool IsTileInACluster(GameTile<T> tile)
	{
		return GetClusterOfTile(tile) != null;
	}

	public ClusterMatch<T> GetClusterOfTile(GameTile<T> tile)
	{
		foreach (ClusterMatch<T> c in allClusters)
		{
			if(c.IsInCluster(tile))
			{
				return c;
			}
		}

		return null;
	}

	public ClusterMatch<T> GetClusterAt(int index)
	{
		if(index < 0 || index >= ClusterCount)
		{
			return null;
		}

		return allClusters[index];
	}

	public bool IsClusterSquare(GameTile<T> tile)
	{
		ClusterMatch<T> cluster = GetClusterOfTile(tile);

		if(cluster == null)
			return false;

		return IsClusterSquare(cluster);
	}

	public bool IsClusterSquare(ClusterMatch<T> cluster)
	{
		// A square is four tiles that each touch exactly two other members. With four-way
		// adjacency a 2x2 block passes, while a straight line of four or a T fails, because some
		// tile has one or three neighbours inside.
		if(cluster.Count != 4)
			return false;

		uint adjacentSimilarCount;
		GameTile<T> curTile;
		for(int i = 0; i < cluster.Count; i++)
		{
			adjacentSimilarCount = 0;
			curTile = cluster.GetTileAt(i);
			foreach (GameTile<T> adjacentTile in gameBoard.AdjacentTiles((int)curTile.X, (int)curTile.Y))
			{
				if(cluster.IsInCluster(adjacentTile))
				{
					++adjacentSimilarCount;
				}
			}

			if(adjacentSimilarCount != 2)
			{
				return false;
			}
		}

		return true;
	}

	private void ClearClusters()
	{
		foreach (ClusterMatch<T> c in allClusters)
		{
			c.ClearCluster();
		}

		allClusters.Clear();
	}

	private void CompleteCluster(ClusterMatch<T> cluster, GameTile<T> tile, 
								GameBoard<T>.GetCubeTypeDelegate getType, 
								IsTileNormalDelegate isTileNormal, 
								CanBlockerBeInCluster isBlockerInCluster,
								TileIsCaged tileIsCaged)
	{
		System.Collections.Generic.List<GameTile<T>> openList = new System.Collections.Generic.List<GameTile<T>>();
		GameTile<T> currentTile;
		openList.Add(tile);

		while(openList.Count > 0)
		{
			// openList works as a first-in, first-out queue, so the cluster grows breadth-first
			// from the seed tile.
			currentTile = openList[0];
			openList.RemoveAt(0);


			// checks if currrent tile is a blocker
			// it if it, blockers do not want to go into the cluster box
			if (isBlockerInCluster(currentTile) == false)
			{
				// Excluded tiles are dropped when they are dequeued, not when they are queued, so
				// even the seed tile can be rejected and leave the cluster empty.
				continue;
			}

			//if current tile is already in cluster, ignore, it has already been presumably expanded

			if (cluster.IsInCluster(currentTile))
			{
				// Different neighbours can queue the same tile more than once before it is added,
				// and this check makes the later copies do nothing.
				continue;
			}

			cluster.AddTileToCluster(currentTile);

			// process adjacent tiles
			foreach (GameTile<T> adjacentTile in gameBoard.AdjacentTiles((int)currentTile.X, (int)currentTile.Y))
			{

				// if tile is already in cluster, ignore, its on its way or has been done
				if (cluster.IsInCluster(adjacentTile))
				{
					continue;
				}

				// if tiles are of the same type and not blockers
				if (CheckIfTilesMatch(currentTile, adjacentTile, getType, isTileNormal))
				{
					openList.Add(adjacentTile);
				}
			}
		}

		bool allTilesAreCaged = true;
		for(int i = 0; i < cluster.Count; ++i)
		{
			GameTile<T> clusteredTile = cluster.GetTileAt(i);
			
			if (!tileIsCaged(clusteredTile))
			{
				allTilesAreCaged = false;
				break;
			}
		}

		if (allTilesAreCaged)
		{
			// The cluster is emptied rather than removed, and FindAllClusters then drops it
			// because its count is zero.
			cluster.ClearCluster();
		}
	}

	private bool CheckIfTilesMatch(GameTile<T> tile1, GameTile<T> tile2, 
								   GameBoard<T>.GetCubeTypeDelegate getType,
								   IsTileNormalDelegate isTileNormal)
	{
		return AreTilesNormal(tile1, tile2, isTileNormal) && AreTilesMatched(tile1, tile2, getType);
	}

	private bool AreTilesNormal(GameTile<T> tile1, GameTile<T> tile2, IsTileNormalDelegate isTileNormal)
	{
		return isTileNormal(tile1) && isTileNormal(tile2);
	}

	private bool AreTilesMatched(GameTile<T> tile1, GameTile<T> tile2, GameBoard<T>.GetCubeTypeDelegate getType)
	{
		// A type of -1 never matches, even another -1, and a tile never matches itself.
		return !tile1.IsSameTile(tile2)
			&&  getType(tile1) != -1
			&&  getType(tile2) != -1
			&& getType(tile1) == getType(tile2);
	}

    public string GetClusterDetails()
    {
        string detail = "-------Detail of all clusters-------\n\n";

        int counter = 1;
        foreach(ClusterMatch<T> cm in allClusters)
        {
            detail += "Cluster[ " + counter + " ] : \n";
            detail += cm.ClusterDetails() + "\n";
            counter++;
        }

        return detail;
    }

	public System.Collections.Generic.List<GameTile<T>> GetClusterRadius(GameTile<T> gameTile)
	{
		ClusterMatch<T> cluster = GetClusterOfTile(gameTile);

		if(cluster == null)
			return null;

		return GetClusterRadius(cluster);
	}

	/// <summary>
	/// Returns each tile that is adjacent to the cluster but outside it, once each, in order of
	/// first discovery; a null cluster gives null.
	/// </summary>
	public System.Collections.Generic.List<GameTile<T>> GetClusterRadius(ClusterMatch<T> cluster)
	{
		if(cluster == null)
			return null;

		System.Collections.Generic.List<GameTile<T>> surroundingTiles;
		surroundingTiles = new System.Collections.Generic.List<GameTile<T>>();
		int clusterCount = cluster.Count;
		GameTile<T> curClusterTile;
		for(int i = 0; i < clusterCount;  ++i)
		{
			curClusterTile = cluster.GetTileAt(i);

			foreach (GameTile<T> curSTile in gameBoard.AdjacentTiles((int)curClusterTile.X, (int)curClusterTile.Y))
			{
				if(surroundingTiles.Contains(curSTile) || cluster.IsInCluster(curSTile))
					continue;

				surroundingTiles.Add(curSTile);
			}
		}

		return surroundingTiles;
	}

	/// <summary>
	/// Splits the selected tile's cluster into levels by step distance through members. Level 0 is
	/// the tile itself, level 1 holds its adjacent members, and so on, with each member claimed by
	/// the first level that reaches it. Example: for a row of three with the middle tile selected,
	/// the result is the middle, then both ends.
	/// </summary>
	public System.Collections.Generic.List<System.Collections.Generic.List<GameTile<T>>> 
		GetClusterLevelFromSelected(GameTile<T> gameTile)
	{
		ClusterMatch<T> cluster = GetClusterOfTile(gameTile);

		if(cluster == null)
			return null;

		System.Collections.Generic.List<GameTile<T>> checkList;
		checkList = CopyClusterToList(cluster);

		var levels = new System.Collections.Generic.List<System.Collections.Generic.List<GameTile<T>>>();
		var firstLevel = new System.Collections.Generic.List<GameTile<T>>();
		firstLevel.Add(gameTile);
		levels.Add(firstLevel);
		checkList.Remove(gameTile);

		// levels grows while it is iterated, so the loop keeps going until a pass adds no new
		// level.
		for(int i = 0; i < levels.Count; ++i)
		{
			firstLevel = new System.Collections.Generic.List<GameTile<T>>();
			foreach(GameTile<T> checkTile in levels[i])
			{
				foreach(GameTile<T> curSTile in gameBoard.AdjacentTiles((int)checkTile.X, (int)checkTile.Y))
				{
					if(checkList.Contains(curSTile))
					{
						firstLevel.Add(curSTile);
						checkList.Remove(curSTile);
					}
				}
			}

			if(firstLevel.Count > 0)
			{
				levels.Add(firstLevel);
			}
		}

		return levels;
	}

	private System.Collections.Generic.List<GameTile<T>> CopyClusterToList(ClusterMatch<T> cluster)
	{
		if(cluster == null)
			return null;

		System.Collections.Generic.List<GameTile<T>> copyList = new System.Collections.Generic.List<GameTile<T>>();
		
		int clusterCount = cluster.Count;
		for(int i = 0; i < clusterCount; ++i)
		{
			GameTile<T> gameTile = cluster.GetTileAt(i);
			copyList.Add(gameTile);
		}
		
		return copyList;
	}

	public ClusterMatch<T> GetRandomCluster()
	{
		if(allClusters.Count <= 0)
		{
			return null;
		}

		// Random.Range with int bounds excludes the upper bound, so any stored index can be
		// picked.
		int randIndex = UnityEngine.Random.Range(0, allClusters.Count);
		return allClusters[randIndex];
	}

	public void Clean()
	{
		foreach(ClusterMatch<T> cm in allClusters)
        {
            cm.ClearCluster();
        }

        allClusters.Clear();
	}

	#region Delegates

	public delegate bool CanBlockerBeInCluster(GameTile<T> gameTile);
	public delegate bool IsTileNormalDelegate(GameTile<T> gameTile);
	public delegate bool TileIsCaged(GameTile<T> gameTile);
	#endregion
}
