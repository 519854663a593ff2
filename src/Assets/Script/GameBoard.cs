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

	// The tiles sharing a side with (x, y).
	public IEnumerable<GameTile<T>> AdjacentTiles(int x, int y)
	{
		if (IsInside(x, y - 1))
			yield return tiles[x, y - 1];
		if (IsInside(x + 1, y))
			yield return tiles[x + 1, y];
		if (IsInside(x, y + 1))
			yield return tiles[x, y + 1];
		if (IsInside(x - 1, y))
			yield return tiles[x - 1, y];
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

	// Every swap of two neighbouring combinable cubes that lines up MIN_MATCH of a type.
	public List<PossibleMove> GetPossibleMoves(GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable)
	{
		List<PossibleMove> moves = new List<PossibleMove>();

		foreach (GameTile<T> tile in AllTilesByRow())
		{
			if (!isCubeCombinable(tile))
				continue;

			GameTile<T> right = GetRightTile(tile, 1);
			GameTile<T> bottom = GetBottomTile(tile, 1);

			if (right != null && isCubeCombinable(right) && MakesMatch(tile, right, getType, isCubeCombinable))
				moves.Add(new PossibleMove(tile, right));

			if (bottom != null && isCubeCombinable(bottom) && MakesMatch(tile, bottom, getType, isCubeCombinable))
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

			if (HasLine(move.To, typeFrom, move.From, getType, isMovable) && typeFrom >= 0 && typeFrom < chances.Length)
				chances[typeFrom] += 1.0f;

			if (HasLine(move.From, typeTo, move.To, getType, isMovable) && typeTo >= 0 && typeTo < chances.Length)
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

		return HasLine(b, typeA, a, getType, isCubeCombinable) || HasLine(a, typeB, b, getType, isCubeCombinable);
	}

	// Would a cube of the given type placed on target line up MIN_MATCH? vacated is the tile it comes from.
	private bool HasLine(GameTile<T> target, int type, GameTile<T> vacated, GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable)
	{
		if (type < 0)
			return false;

		int horizontal = 1 + CountSame(target, type, -1, 0, vacated, getType, isCubeCombinable) + CountSame(target, type, 1, 0, vacated, getType, isCubeCombinable);
		int vertical = 1 + CountSame(target, type, 0, -1, vacated, getType, isCubeCombinable) + CountSame(target, type, 0, 1, vacated, getType, isCubeCombinable);

		return horizontal >= MIN_MATCH || vertical >= MIN_MATCH;
	}

	private int CountSame(GameTile<T> start, int type, int dx, int dy, GameTile<T> vacated, GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCubeCombinable)
	{
		int count = 0;
		GameTile<T> tile = GetOffsetTile(start, dx, dy);

		while (tile != null && !tile.IsSameTile(vacated) && isCubeCombinable(tile) && getType(tile) == type)
		{
			count++;
			tile = GetOffsetTile(tile, dx, dy);
		}

		return count;
	}
	#endregion
}
