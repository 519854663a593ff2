using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combinations of Diggy Cubes: each cluster of three or more cubes of one type is one combination,
/// whose line matches are its straight runs of three or more, plus one match of its other tiles.
/// The size and shape of a combination decide the bomb it makes.
/// </summary>
public class DCCombinationManager : CombinationManager<Transform>
{
	public const int MIN_LINE = 3;
	public const int MIN_BOMB_CLUSTER = 4;
	public const int MIN_AREA_BOMB_CLUSTER = 5;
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
			Combinations.Add(CreateCombination(clusterFinder.GetClusterAt(i)));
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

	// The bomb a combination makes: a line bomb from four cubes, an area bomb from an L or T of five or more,
	// a color bomb from a straight line of five or more.
	public CubeStatus ProcessCombinationForBombCreation(Combination<Transform> combination)
	{
		List<GameTile<Transform>> tiles = DistinctTiles(combination);
		if (tiles.Count < MIN_BOMB_CLUSTER)
			return CubeStatus.Normal;

		if (combination.IsLorT && tiles.Count >= MIN_AREA_BOMB_CLUSTER)
			return CubeStatus.BombArea;

		int longestHorizontal = LongestLine(tiles, 1, 0);
		int longestVertical = LongestLine(tiles, 0, 1);

		if (Mathf.Max(longestHorizontal, longestVertical) >= MIN_COLOR_BOMB_LINE)
			return CubeStatus.BombColor;

		return longestHorizontal >= longestVertical ? CubeStatus.BombLineHorizontal : CubeStatus.BombLineVertical;
	}
	#endregion

	#region Private Functions
	private Combination<Transform> CreateCombination(ClusterMatch<Transform> cluster)
	{
		Combination<Transform> combination = new Combination<Transform>();
		ClusterMatch<Transform> inLines = new ClusterMatch<Transform>();

		AddLineMatches(combination, cluster, inLines, 1, 0);
		AddLineMatches(combination, cluster, inLines, 0, 1);

		LineMatch<Transform> rest = new LineMatch<Transform>();
		cluster.ForEach(delegate(GameTile<Transform> tile) {
			if (!inLines.IsInCluster(tile))
				rest.Tiles.Add(tile);
		});

		if (rest.Tiles.Count > 0)
			combination.Matches.Add(rest);

		return combination;
	}

	// Adds a match for each straight run of MIN_LINE or more cluster tiles going (xDir, yDir).
	private void AddLineMatches(Combination<Transform> combination, ClusterMatch<Transform> cluster, ClusterMatch<Transform> inLines, int xDir, int yDir)
	{
		for (int i = 0; i < cluster.Count; i++)
		{
			GameTile<Transform> start = cluster.GetTileAt(i);
			if (IsInCluster(cluster, (int)start.X - xDir, (int)start.Y - yDir))
				continue;

			LineMatch<Transform> line = new LineMatch<Transform>();
			int x = (int)start.X;
			int y = (int)start.Y;
			while (IsInCluster(cluster, x, y))
			{
				line.Tiles.Add(cluster.GetClusterMember((uint)x, (uint)y));
				x += xDir;
				y += yDir;
			}

			if (line.Tiles.Count < MIN_LINE)
				continue;

			combination.Matches.Add(line);
			line.Tiles.ForEach(inLines.AddTileToCluster);
		}
	}

	private static bool IsInCluster(ClusterMatch<Transform> cluster, int x, int y)
	{
		return x >= 0 && y >= 0 && cluster.IsInCluster((uint)x, (uint)y);
	}

	private static List<GameTile<Transform>> DistinctTiles(Combination<Transform> combination)
	{
		List<GameTile<Transform>> tiles = new List<GameTile<Transform>>();
		foreach (GameTile<Transform> tile in combination.AllTiles())
		{
			if (!tiles.Exists(t => t.IsSameTile(tile)))
				tiles.Add(tile);
		}

		return tiles;
	}

	private static int LongestLine(List<GameTile<Transform>> tiles, int xDir, int yDir)
	{
		int longest = 0;
		foreach (GameTile<Transform> start in tiles)
		{
			int length = 0;
			int x = (int)start.X;
			int y = (int)start.Y;
			while (tiles.Exists(t => t.X == x && t.Y == y))
			{
				length++;
				x += xDir;
				y += yDir;
			}

			longest = Mathf.Max(longest, length);
		}

		return longest;
	}
	#endregion
}
