using System.Collections.Generic;

/// <summary>
/// A grid of GameTiles, Width by Height; X grows to the right, Y grows downwards.
/// </summary>
public class GameBoard<T>
{
	#region Delegates
	public delegate T CreateTileDelegate(uint x, uint y);
	public delegate int GetCubeTypeDelegate(GameTile<T> tile);
	public delegate bool CanHoldCubeInTileDelegate(GameTile<T> tile);
	public delegate bool IsEmptyTileDelegate(GameTile<T> tile);
	public delegate bool IsCubeCombinableDelegate(GameTile<T> tile);
	public delegate void MoveTileDelegate(GameTile<T> fromTile, GameTile<T> toTile);
	public delegate bool HasShufflableCubeDelegate(GameTile<T> tile);
	public delegate void ShuffleTileDelegate(GameTile<T> tile);
	#endregion

	// A swap of two neighbouring tiles that makes a match.
	public class PossibleMove
	{
		public GameTile<T> From;
		public GameTile<T> To;
		public int iImportanceLevel;

		public PossibleMove(GameTile<T> from, GameTile<T> to)
		{
			From = from;
			To = to;
		}
	}

	public const int MIN_MATCH = 3;

	private GameTile<T>[,] tiles = new GameTile<T>[0, 0];

	#region Public Members
	public int Width { get; private set; }
	public int Height { get; private set; }

	// The walls between tiles: two tiles with a wall between them are not neighbours.
	public WallGrid<T> Walls { get; set; }

	public GameTile<T> this[int x, int y]
	{
		get {
			if (!IsInside(x, y))
				return null;

			return tiles[x, y];
		}
	}
	#endregion

	#region Public Functions
	public void Create(int width, int height, CreateTileDelegate createTile)
	{
		Width = width;
		Height = height;
		tiles = new GameTile<T>[width, height];

		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				tiles[x, y] = new GameTile<T>((uint)x, (uint)y, createTile((uint)x, (uint)y));
			}
		}
	}

	public bool IsInside(int x, int y)
	{
		return x >= 0 && x < Width && y >= 0 && y < Height;
	}

	public IEnumerable<GameTile<T>> AllTilesByRow()
	{
		for (int y = 0; y < Height; y++)
		{
			for (int x = 0; x < Width; x++)
			{
				yield return tiles[x, y];
			}
		}
	}

	public IEnumerable<GameTile<T>> AllTilesByColumn()
	{
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				yield return tiles[x, y];
			}
		}
	}

	public IEnumerable<GameTile<T>> TilesInRow(int y)
	{
		if (y < 0 || y >= Height)
			yield break;

		for (int x = 0; x < Width; x++)
		{
			yield return tiles[x, y];
		}
	}

	public IEnumerable<GameTile<T>> TilesInColumn(int x)
	{
		if (x < 0 || x >= Width)
			yield break;

		for (int y = 0; y < Height; y++)
		{
			yield return tiles[x, y];
		}
	}

	// The tiles sharing a side with (x, y) that no wall stands between.
	public IEnumerable<GameTile<T>> AdjacentTiles(int x, int y)
	{
		foreach (Wall.Dir side in new Wall.Dir[] { Wall.Dir.Top, Wall.Dir.Right, Wall.Dir.Bottom, Wall.Dir.Left })
		{
			Wall.Dir facing;
			int nx, ny;
			Wall.GetOppositeWall(side, x, y, out facing, out nx, out ny);
			if (IsInside(nx, ny) && (Walls == null || !Walls.HasWall(x, y, side)))
				yield return tiles[nx, ny];
		}
	}

	// The tiles of one type joined to target through neighbours, target included, were a cube of that type on it;
	// vacated is left out (the tile a swapped cube comes from).
	public List<GameTile<T>> Cluster(GameTile<T> target, int type, GameTile<T> vacated, GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable)
	{
		List<GameTile<T>> cluster = new List<GameTile<T>>() { target };
		for (int i = 0; i < cluster.Count; i++)
		{
			foreach (GameTile<T> next in AdjacentTiles((int)cluster[i].X, (int)cluster[i].Y))
			{
				if (!next.IsSameTile(vacated) && !cluster.Exists(t => t.IsSameTile(next)) && isCubeCombinable(next) && getType(next) == type)
					cluster.Add(next);
			}
		}

		return cluster;
	}

	// The 3x3 block around (x, y), (x, y) included, clipped to the board.
	public IEnumerable<GameTile<T>> SurroundingTiles(int x, int y)
	{
		for (int j = y - 1; j <= y + 1; j++)
		{
			for (int i = x - 1; i <= x + 1; i++)
			{
				if (IsInside(i, j))
					yield return tiles[i, j];
			}
		}
	}

	public GameTile<T> GetTopTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, 0, -distance);
	}

	public GameTile<T> GetBottomTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, 0, distance);
	}

	public GameTile<T> GetLeftTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, -distance, 0);
	}

	public GameTile<T> GetRightTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, distance, 0);
	}

	public GameTile<T> GetTopLeftTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, -distance, -distance);
	}

	public GameTile<T> GetTopRightTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, distance, -distance);
	}

	public GameTile<T> GetBottomLeftTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, -distance, distance);
	}

	public GameTile<T> GetBottomRightTile(GameTile<T> tile, int distance)
	{
		return GetOffsetTile(tile, distance, distance);
	}

	// Every swap of two neighbouring movable cubes (by default, the combinable ones) after which one of them is in a
	// cluster of MIN_MATCH of its type.
	public List<PossibleMove> GetPossibleMoves(GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable, IsCubeCombinableDelegate isMovable = null)
	{
		List<PossibleMove> moves = new List<PossibleMove>();
		isMovable = isMovable ?? isCubeCombinable;

		foreach (GameTile<T> tile in AllTilesByRow())
		{
			if (!isMovable(tile))
				continue;

			GameTile<T> right = GetRightTile(tile, 1);
			GameTile<T> bottom = GetBottomTile(tile, 1);

			if (right != null && isMovable(right) && MakesMatch(tile, right, getType, isCubeCombinable))
				moves.Add(new PossibleMove(tile, right));

			if (bottom != null && isMovable(bottom) && MakesMatch(tile, bottom, getType, isCubeCombinable))
				moves.Add(new PossibleMove(tile, bottom));
		}

		return moves;
	}

	// Number of cubes of each type, and each count against an even share of the cubes.
	public void GetCubeCountsAndRatios(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty,
		IsCubeCombinableDelegate isCubeCombinable, int numberOfCubeTypes, ref int[] counts, ref float[] ratios)
	{
		for (int i = 0; i < counts.Length; i++)
			counts[i] = 0;

		int total = 0;
		foreach (GameTile<T> tile in AllTilesByRow())
		{
			if (!canHoldCube(tile) || isEmpty(tile) || !isCubeCombinable(tile))
				continue;

			int type = getType(tile);
			if (type < 0 || type >= counts.Length)
				continue;

			counts[type]++;
			total++;
		}

		float evenShare = numberOfCubeTypes > 0 ? (float)total / (float)numberOfCubeTypes : 0.0f;
		for (int i = 0; i < ratios.Length && i < counts.Length; i++)
		{
			ratios[i] = evenShare > 0.0f ? counts[i] / evenShare : 0.0f;
		}
	}

	// For each type, the share of the possible moves that match cubes of that type.
	public void GetCubesCombineChances(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty,
		IsCubeCombinableDelegate isCubeCombinable, ref float[] chances)
	{
		for (int i = 0; i < chances.Length; i++)
			chances[i] = 0.0f;

		IsCubeCombinableDelegate isMovable = delegate(GameTile<T> tile) {
			return canHoldCube(tile) && !isEmpty(tile) && isCubeCombinable(tile);
		};

		List<PossibleMove> moves = GetPossibleMoves(getType, isMovable);
		if (moves.Count == 0)
			return;

		foreach (PossibleMove move in moves)
		{
			int typeFrom = getType(move.From);
			int typeTo = getType(move.To);

			if (MakesCluster(move.To, typeFrom, move.From, getType, isMovable) && typeFrom >= 0 && typeFrom < chances.Length)
				chances[typeFrom] += 1.0f;

			if (MakesCluster(move.From, typeTo, move.To, getType, isMovable) && typeTo >= 0 && typeTo < chances.Length)
				chances[typeTo] += 1.0f;
		}

		for (int i = 0; i < chances.Length; i++)
			chances[i] /= moves.Count;
	}
	#endregion

	#region Private Functions
	private GameTile<T> GetOffsetTile(GameTile<T> tile, int dx, int dy)
	{
		if (tile == null)
			return null;

		return this[(int)tile.X + dx, (int)tile.Y + dy];
	}

	private bool MakesMatch(GameTile<T> a, GameTile<T> b, GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable)
	{
		int typeA = getType(a);
		int typeB = getType(b);
		if (typeA == typeB)
			return false;

		return MakesCluster(b, typeA, a, getType, isCubeCombinable) || MakesCluster(a, typeB, b, getType, isCubeCombinable);
	}

	// Would a cube of the given type placed on target be in a cluster of MIN_MATCH? vacated is the tile it comes from.
	private bool MakesCluster(GameTile<T> target, int type, GameTile<T> vacated, GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable)
	{
		return type >= 0 && Cluster(target, type, vacated, getType, isCubeCombinable).Count >= MIN_MATCH;
	}
	#endregion
}
