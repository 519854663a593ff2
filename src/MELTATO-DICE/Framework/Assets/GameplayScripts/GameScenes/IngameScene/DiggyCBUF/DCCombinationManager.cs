using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combinations of Diggy Cubes: the straight runs of three or more cubes of one type inside the clusters,
/// runs that touch joined in one combination. Clusters clear whole; a combination's runs decide the bomb it makes.
/// </summary>
public class DCCombinationManager : CombinationManager<Transform>
{
	public const int MIN_LINE = 3;
	public const int MIN_BOMB_CLUSTER = 4;
	public const int MIN_COLOR_BOMB_LINE = 5;

	private readonly ClusterFinder<Transform> clusterFinder;

	public DCCombinationManager(GameBoard<Transform> board) : base(board)
	{
		clusterFinder = new ClusterFinder<Transform>(board as DCGameBoard<Transform>);
	}

	#region Public Functions
	// Finds the clusters on the board and makes a combination of each.
	public void CheckForCombinations()
	{
		Clear();

		DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
		clusterFinder.FindAllClusters(gameScene.getMyCubeTypeCallback, gameScene.IsTileNormal, gameScene.CanBlockerBeInACluster, gameScene.GameTileIsCaged);

		for (int i = 0; i < clusterFinder.ClusterCount; i++)
		{
			AddLineCombinations(clusterFinder.GetClusterAt(i), 1, 0, gameScene.getMyCubeTypeCallback);
			AddLineCombinations(clusterFinder.GetClusterAt(i), 0, 1, gameScene.getMyCubeTypeCallback);
		}
	}

	// All the tiles of all the clusters found, or null when there are none.
	public ClusterMatch<Transform> GetAllMatchesAsClusterMatch()
	{
		if (clusterFinder.ClusterCount == 0)
			return null;

		ClusterMatch<Transform> allMatches = new ClusterMatch<Transform>();
		for (int i = 0; i < clusterFinder.ClusterCount; i++)
		{
			clusterFinder.GetClusterAt(i).ForEach(allMatches.AddTileToCluster);
		}

		return allMatches;
	}

	public List<GameTile<Transform>> GetClusterRadius(ClusterMatch<Transform> cluster)
	{
		return clusterFinder.GetClusterRadius(cluster);
	}

	public Combination<Transform> GetCombinationOfTile(GameTile<Transform> gameTile)
	{
		if (gameTile == null)
			return null;

		foreach (Combination<Transform> combination in Combinations)
		{
			foreach (GameTile<Transform> tile in combination.AllTiles())
			{
				if (tile.IsSameTile(gameTile))
					return combination;
			}
		}

		return null;
	}

	// The bomb a combination makes: a line bomb from four in a line, a color bomb from five or more in a line,
	// an area bomb from a row of three or more crossing a column of three or more; no bomb from a run of three.
	public CubeStatus ProcessCombinationForBombCreation(Combination<Transform> combination)
	{
		if (combination.IsLorT)
			return CubeStatus.BombArea;

		int longest = 0;
		foreach (LineMatch<Transform> match in combination.Matches)
			longest = Mathf.Max(longest, match.Tiles.Count);

		if (longest >= MIN_COLOR_BOMB_LINE)
			return CubeStatus.BombColor;
		if (longest < MIN_BOMB_CLUSTER)
			return CubeStatus.Normal;

		return combination.Matches[0].IsHorizontal() ? CubeStatus.BombLineHorizontal : CubeStatus.BombLineVertical;
	}
	#endregion

	#region Private Functions
	// Adds each straight run of MIN_LINE or more cluster tiles going (xDir, yDir), as the base joins it.
	private void AddLineCombinations(ClusterMatch<Transform> cluster, int xDir, int yDir, GameBoard<Transform>.GetCubeTypeDelegate getType)
	{
		for (int i = 0; i < cluster.Count; i++)
		{
			GameTile<Transform> start = cluster.GetTileAt(i);
			if (IsInCluster(cluster, (int)start.X - xDir, (int)start.Y - yDir))
				continue;

			int count = 0;
			while (IsInCluster(cluster, (int)start.X + xDir * count, (int)start.Y + yDir * count))
				count++;

			if (count >= MIN_LINE)
				AddCombination(start, count, xDir, yDir, getType);
		}
	}

	private static bool IsInCluster(ClusterMatch<Transform> cluster, int x, int y)
	{
		return x >= 0 && y >= 0 && cluster.IsInCluster((uint)x, (uint)y);
	}
	#endregion
}
