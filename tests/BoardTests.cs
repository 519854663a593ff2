using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

// The board's rules on the levels' boards, played in the game scene as the program loads it: swaps, clusters,
// cages, breakable tiles, walls, bombs, the shuffle of a stuck board and the pets' targetting.
public class BoardTests
{
	// The level from the start: the level list loaded, the level chosen as the map chooses it, its loader and the game
	// scene; board changes the loaded board data before the game scene builds its board.
	static DiggyCubesGameScene Play(int level, int seed = 1, Action<DCBoardData> board = null, Func<bool> until = null)
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Random.InitState(seed);
		EngineHost.LoadScene("OpeningScene");
		Assert.True(Sdk.Until(() => GameObject.Find("Map/LevelList") != null && GameObject.Find("Map/LevelList").GetComponent<UIPopupList>().items.Count > 0));
		PlayerProfile.GetInstance().SelectedLevel = level;
		SceneTransitionManager.ChangeScene("IngameLoader");
		if (board != null)
		{
			Assert.True(Sdk.Until(() => IngameDataLoader.GetInstance().BoardDataList.Count > 0));
			board(IngameDataLoader.GetInstance().BoardDataList[0]);
		}
		Assert.True(Sdk.Until(until ?? InputAwaited));
		return DiggyCubesGameScene.Instance;
	}

	// The level played with the first seed whose board has what find looks for.
	static DiggyCubesGameScene PlayFor(int level, Func<DiggyCubesGameScene, object> find)
	{
		for (int seed = 1; ; seed++)
		{
			DiggyCubesGameScene game = Play(level, seed);
			if (find(game) != null || seed == 20) return game;
		}
	}

	// Whether a swap (the first tiles of the two clusters) leaves the tile at in a cluster, not moving its cube.
	static bool InCluster(Vector2 at, List<Vector2> a, List<Vector2> b)
	{
		return !(a[0] == at || b[0] == at) && new[] { a, b }.Any(c => c.Count >= 3 && c.Contains(at));
	}

	static bool InputAwaited()
	{
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		return game != null && game.DiggyGameFlow.CurrentState != null && In(game, DiggyCubesFlow.GameState.WaitForUserInput);
	}

	static bool IsIn(DiggyCubesFlow.GameState state)
	{
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		return game != null && game.DiggyGameFlow.CurrentState != null && In(game, state);
	}

	static bool In(DiggyCubesGameScene game, DiggyCubesFlow.GameState state)
	{
		return game.GetCurrentDiggyCubesFlowState() == (int)state;
	}

	// The board's cubes by row: each letter the initial of a cube ('.' keeps the stuck pattern below).
	static Action<DCBoardData> Cubes(params string[] rows)
	{
		return data =>
		{
			for (int y = 0; y < data.boardHeight; y++)
				for (int x = 0; x < data.boardWidth; x++)
				{
					char c = y < rows.Length && x < rows[y].Length ? rows[y][x] : '.';
					data.cubeLayer[y][x] = c == '.' ? Stuck[(x + 2 * y) % 5] : Stuck.First(name => name[0] == c);
				}
		};
	}

	// Each cube's four neighbours are of four other colours: no swap makes a cluster.
	static readonly string[] Stuck = { "Red", "Blue", "Green", "Yellow", "Purple" };

	static DCCube CubeAt(DiggyCubesGameScene game, Vector2 at)
	{
		return GameScene.GetCubeFromGameTile(game.DCGameBoardProperty[(int)at.x, (int)at.y]) as DCCube;
	}

	// The cube types on the board, -1 where no free cube stands (no tile, no cube, or a cage).
	static int[,] Types(DiggyCubesGameScene game)
	{
		int[,] types = new int[game.BoardWidth, game.BoardHeight];
		for (int x = 0; x < game.BoardWidth; x++)
			for (int y = 0; y < game.BoardHeight; y++)
			{
				DCCube cube = CubeAt(game, new Vector2(x, y));
				types[x, y] = cube == null ? -1 : cube.Type;
			}
		return types;
	}

	// The first swap of two free neighbouring cubes after which the clusters of the two swapped cubes pass the test.
	static Vector2[] FindSwap(DiggyCubesGameScene game, Func<int[,], List<Vector2>, List<Vector2>, bool> test, int[,] types = null)
	{
		types = types ?? Types(game);
		for (int y = 0; y < game.BoardHeight; y++)
			for (int x = 0; x < game.BoardWidth; x++)
				foreach (Vector2 side in new[] { new Vector2(1, 0), new Vector2(0, 1) })
				{
					Vector2 a = new Vector2(x, y), b = new Vector2(x + side.x, y + side.y);
					if (b.x >= game.BoardWidth || b.y >= game.BoardHeight || types[x, y] < 0 || types[(int)b.x, (int)b.y] < 0
						|| types[x, y] == types[(int)b.x, (int)b.y] || !IsFree(game, a) || !IsFree(game, b))
						continue;
					int[,] swapped = (int[,])types.Clone();
					swapped[x, y] = types[(int)b.x, (int)b.y];
					swapped[(int)b.x, (int)b.y] = types[x, y];
					if (test(swapped, StartTests.Cluster(swapped, x, y), StartTests.Cluster(swapped, (int)b.x, (int)b.y)))
						return new[] { a, b };
				}
		return null;
	}

	static bool IsFree(DiggyCubesGameScene game, Vector2 at)
	{
		return DiggyCubesGameScene.GetBlockerFromGameTile(game.DCGameBoardProperty[(int)at.x, (int)at.y]) == null;
	}

	static void Tap(DiggyCubesGameScene game, Vector2 at)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(game.DCGameBoardProperty[(int)at.x, (int)at.y].UserData.position);
		UnityEngine.Input.SetTouch(0, screen, TouchPhase.Began);
		EngineHost.Frame();
		UnityEngine.Input.SetTouch(0, screen, TouchPhase.Ended);
		EngineHost.Frame();
	}

	// A tap on a cube, a tap on its neighbour; returns once the board waits for the player again, or until says.
	static void Swap(DiggyCubesGameScene game, Vector2 from, Vector2 to, Func<bool> until = null)
	{
		Tap(game, from);
		Tap(game, to);
		Assert.True(Sdk.Until(() => !InputAwaited(), 10));
		Assert.True(Sdk.Until(until ?? InputAwaited));
	}

	static DCDetermineRemovables Removables(DiggyCubesGameScene game)
	{
		return (DCDetermineRemovables)game.DiggyGameFlow.GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables);
	}

	// Swaps two cubes and returns the tiles the game has determined to clear (its clusters and what its bombs hit)
	// by the time it refills the board.
	static HashSet<GameTile<Transform>> SwapAndCleared(DiggyCubesGameScene game, Vector2 from, Vector2 to)
	{
		HashSet<GameTile<Transform>> removed = new HashSet<GameTile<Transform>>();
		Swap(game, from, to, () =>
		{
			DCDetermineRemovables removables = Removables(game);
			if (removables.BombAffected != null) removed.UnionWith(removables.BombAffected);
			for (int i = 0; removables.OriginalCluster != null && i < removables.OriginalCluster.Count; i++) removed.Add(removables.OriginalCluster.GetTileAt(i));
			return In(game, DiggyCubesFlow.GameState.SpawnCubes);
		});
		return removed;
	}

	// The same swap on a board with no cluster to make, and on one where it lines up four across level 5's wall.
	[Theory]
	[InlineData(1, "", "")]
	[InlineData(5, "..YY", "....Y")]
	public void ASwapThatMakesNoClusterIsUndoneWithoutUsingAMove(int level, string row3, string row4)
	{
		DiggyCubesGameScene game = Play(level, 1, Cubes("", "", "", row3, row4, "", "", "RR.R"));
		int[,] before = Types(game);
		int moves = game.GetRemainingMoves();

		Swap(game, new Vector2(4, 4), new Vector2(4, 3));

		Assert.Equal(before, Types(game));
		Assert.Equal(moves, game.GetRemainingMoves());
		Assert.Equal(0, game.DCGameStats.Score);
	}

	// The bombs of the level boards (7 and 9), each in a cluster a swap makes, clear the tiles their kind covers.
	[Theory]
	[InlineData(7, 1, 1, CubeStatus.BombArea)]
	[InlineData(7, 6, 1, CubeStatus.BombLineHorizontal)]
	[InlineData(7, 3, 6, CubeStatus.BombLineVertical)]
	[InlineData(9, 4, 1, CubeStatus.BombCross)]
	public void ABombInAClusterClearsTheTilesItsKindCovers(int level, int x, int y, CubeStatus kind)
	{
		Vector2 bomb = new Vector2(x, y);
		Vector2[] swap = null;
		DiggyCubesGameScene game = PlayFor(level, g => swap = FindSwap(g, (types, a, b) => InCluster(bomb, a, b)));
		Assert.Equal(kind, CubeAt(game, bomb).CubeStatusProperty);
		DCGameBoard<Transform> board = game.DCGameBoardProperty;
		List<GameTile<Transform>> covered = (kind == CubeStatus.BombArea ? board.SurroundingTiles(x, y)
			: kind == CubeStatus.BombLineHorizontal ? board.TilesInRow(y)
			: kind == CubeStatus.BombLineVertical ? board.TilesInColumn(x)
			: board.TilesInRow(y).Concat(board.TilesInColumn(x))).Distinct().ToList();

		HashSet<GameTile<Transform>> removed = SwapAndCleared(game, swap[0], swap[1]);

		Assert.Subset(removed, new HashSet<GameTile<Transform>>(covered));
		Assert.True(Enumerable.Range(1, game.cubePrefabs.Length).Sum(i => game.DCGameStats.GetStat(i)) >= covered.Count);
	}

	// Level 1's board data: an area bomb at (1, 0) in the three reds a swap lines up, a row bomb at (0, 1) in its blast.
	[Fact]
	public void ABombCaughtInAnotherBombsBlastGoesOffToo()
	{
		DiggyCubesGameScene game = Play(1, 1, data =>
		{
			Cubes("RR", "..R")(data);
			data.bombTypes[0][1] = CubeStatus.BombArea.ToString();
			data.bombTypes[1][0] = CubeStatus.BombLineHorizontal.ToString();
		});

		HashSet<GameTile<Transform>> removed = SwapAndCleared(game, new Vector2(2, 1), new Vector2(2, 0));

		Assert.Subset(removed, new HashSet<GameTile<Transform>>(game.DCGameBoardProperty.TilesInRow(1)));
	}

	// A colour bomb at (0, 0) of level 1's board data, swapped with its neighbour, clears the neighbour's colour.
	[Fact]
	public void AColourBombSetInTheBoardDataClearsEveryCubeOfTheColourItIsSwappedWith()
	{
		DiggyCubesGameScene game = Play(1, 1, data => data.bombTypes[0][0] = CubeStatus.BombColor.ToString());
		Assert.Equal(CubeStatus.BombColor, CubeAt(game, Vector2.zero).CubeStatusProperty);
		int colour = CubeAt(game, new Vector2(1, 0)).Type;
		HashSet<GameTile<Transform>> coloured = new HashSet<GameTile<Transform>>(game.DCGameBoardProperty.AllTilesByRow()
			.Where(tile => CubeAt(game, new Vector2(tile.X, tile.Y)).Type == colour)) { game.DCGameBoardProperty[0, 0] };

		HashSet<GameTile<Transform>> removed = SwapAndCleared(game, Vector2.zero, new Vector2(1, 0));

		Assert.Subset(removed, coloured);
	}

	// The cluster a swap makes leaves a bomb by its size and shape: four in a line a line bomb (of the swap's
	// direction), an L of five an area bomb, five in a line a colour bomb; three in a line and one more no bomb.
	[Theory]
	[InlineData(2, 1, new[] { "RR.R", "..RY" }, CubeStatus.BombLineVertical)]
	[InlineData(3, 0, new[] { "RR.R", "..RB", ".GR" }, CubeStatus.BombArea)]
	[InlineData(2, 1, new[] { "RR.RRY", "..RB" }, CubeStatus.BombColor)]
	[InlineData(3, 0, new[] { "RR.R", "..RY" }, CubeStatus.Normal)]
	public void AClusterMakesTheBombOfItsShape(int x, int y, string[] rows, CubeStatus kind)
	{
		DiggyCubesGameScene game = Play(1, 1, Cubes(rows));

		Swap(game, new Vector2(x, y), new Vector2(2, 0), () => In(game, DiggyCubesFlow.GameState.SpawnCubes));

		Assert.Equal(new[] { kind }.Where(k => k != CubeStatus.Normal), game.DCGameBoardProperty.AllTilesByRow().Select(tile => GameScene.GetCubeFromGameTile(tile) as DCCube)
			.Where(cube => cube != null && cube.CubeStatusProperty != CubeStatus.Normal).Select(cube => cube.CubeStatusProperty));
	}

	// Level 7's area bomb at (1, 1) starts in a cluster of three, whose last placed cube the starting board replaces.
	[Fact]
	public void ABombSetInTheBoardDataStaysWhenItsCubeStartsInACluster()
	{
		DiggyCubesGameScene game = Play(7, 1, Cubes("", "..Y", ".Y", "", "", "", "", "RR.R"));

		Assert.Equal(CubeStatus.BombArea, CubeAt(game, Vector2.one).CubeStatusProperty);
	}

	// Level 9's cages: a cluster beside the cage at (1, 2) leaves it, one holding the caged cube at (6, 2) breaks it.
	[Fact]
	public void ACageBreaksUnderAClusterHoldingItsCubeNotBesideIt()
	{
		DiggyCubesGameScene game = Play(9, 1, Cubes("", "..B", "..B..R", "...BR"));
		int red = CubeAt(game, new Vector2(6, 2)).Type;

		Swap(game, new Vector2(3, 3), new Vector2(2, 3));
		Swap(game, new Vector2(4, 3), new Vector2(4, 2));

		Assert.False(IsFree(game, new Vector2(1, 2)));
		Assert.True(IsFree(game, new Vector2(6, 2)));
		Assert.Equal(red, CubeAt(game, new Vector2(6, 2)).Type);
	}

	// Level 9's bottom row of rocks: the reds of column 0 clear on (0, 7), then the blue falling there joins the
	// blues of (1, 7) and (2, 7).
	[Fact]
	public void ARockLosesALevelUnderEachClusterAndBreaksAtTheLast()
	{
		DiggyCubesGameScene game = Play(9, 1, Cubes("", "", "", "Y", "B", "GR", "R", "RBB"));

		Swap(game, new Vector2(1, 5), new Vector2(0, 5));

		Assert.Equal(new[] { 0, 1, 1, 2 }, Enumerable.Range(0, 4).Select(x => ((DCTile)GameScene.GetTileFromObject(game.DCGameBoardProperty[x, 7].UserData)).Level));
	}

	// Level 8's two boards: swaps near the bottom row collect the first board's two treasures, and the second board
	// (its own treasures, a wall across row 5) comes in with the moves and treasures counted so far.
	[Fact]
	public void ALevelsSecondBoardFollowsOnceTheFirstHasNoTreasureLeft()
	{
		DiggyCubesGameScene game = Play(8);
		for (int swaps = 0; game.BoardIndex == 0; swaps++)
		{
			Assert.True(swaps < 9);
			var move = game.DCGameBoardProperty.GetPossibleMoves(t => CubeAt(game, new Vector2(t.X, t.Y)).Type, t => CubeAt(game, new Vector2(t.X, t.Y)) != null,
				t => CubeAt(game, new Vector2(t.X, t.Y)) != null && IsFree(game, new Vector2(t.X, t.Y))).OrderBy(m => -Math.Max(m.From.Y, m.To.Y)).First();
			Swap(game, new Vector2(move.From.X, move.From.Y), new Vector2(move.To.X, move.To.Y), () => InputAwaited() || game.BoardIndex == 1);
		}
		Assert.True(Sdk.Until(InputAwaited));

		Assert.Equal("Board_08b", game.LevelBoards[game.BoardIndex]);
		Assert.Equal(2, game.DCGameStats.GetObjectiveStat("Treasure"));
		Assert.Equal(new[] { 3, 4 }, Enumerable.Range(0, 8).Where(x => GameScene.GetTileFromObject(game.DCGameBoardProperty[x, 7].UserData) is DCTargetObjectTile));
		Assert.All(game.DCGameBoardProperty.AllTilesByRow().Where(tile => tile.Y < 7), tile => Assert.NotNull(GameScene.GetCubeFromGameTile(tile)));
		Assert.InRange(game.GetRemainingMoves(), 1, 13);
	}

	// Two seconds at the board's input without a swap: the cubes of a move that makes a cluster play their hint.
	[Fact]
	public void AHintShowsTheCubesOfAMoveAfterAWhileWithoutASwap()
	{
		DiggyCubesGameScene game = Play(1);
		EngineHost.Run(2.5f);

		Assert.Equal(2, game.HintTiles.Count);
		Assert.True(game.HintTiles[0].IsAdjacentTo(game.HintTiles[1]));
		Assert.All(game.HintTiles, tile => Assert.True(CubeAt(game, new Vector2(tile.X, tile.Y)).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.FishHintTrigger")));
	}

	[Fact]
	public void AStuckBoardIsFoundAndShuffled()
	{
		int[,] stuck = null, shuffled = null;
		DiggyCubesGameScene game = Play(1, 1, Cubes(), () =>
		{
			if (IsIn(DiggyCubesFlow.GameState.WaitForUserInput)) stuck = Types(DiggyCubesGameScene.Instance);
			if (IsIn(DiggyCubesFlow.GameState.Shuffle)) shuffled = new int[0, 0];
			else if (shuffled != null) shuffled = Types(DiggyCubesGameScene.Instance);
			return shuffled != null && shuffled.Length > 0;
		});

		Assert.Null(FindSwap(game, (types, a, b) => a.Count >= 3 || b.Count >= 3, stuck));
		Assert.Equal(stuck.Cast<int>().OrderBy(t => t), shuffled.Cast<int>().OrderBy(t => t));
		Assert.NotEqual(stuck, shuffled);
		Assert.True(game.HasValidMoves);
	}

	[Fact]
	public void APetsTargettingCoversItsShapeClippedAtTheBoardEdge()
	{
		DiggyCubesGameScene game = Play(1);
		DCGachapon puffer = new DCGachapon("PUFFER_FISH", 1, game);

		puffer.TargetSystem.FindTargetsFromSelectedTile(game.DCGameBoardProperty[0, 7]);

		Assert.Equal(new[] { "(0, 6)", "(1, 6)", "(0, 7)", "(1, 7)" }, puffer.targets.Select(t => t.ToString()));
	}
}
