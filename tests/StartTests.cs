using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The program's start as a player meets it: the splash, the level list, Play, the loader and the game scene.
public class StartTests
{
	internal static DiggyCubesGameScene PlayFromTheStart(string level)
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		return PlayFromTheList(level);
	}

	// The program started on the device as it is, the level played from the start's list.
	internal static DiggyCubesGameScene PlayFromTheList(string level)
	{
		Random.InitState(1);
		EngineHost.LoadScene("OpeningScene");
		UIPopupList list = null;
		Assert.True(Sdk.Until(() => (list = Component<UIPopupList>("Map/LevelList")) != null && list.items.Count > 0));
		Assert.Equal(new[] { "1", "2", "3", "4", "5" }, list.items);
		list.value = level;
		MapTests.Press("Map/Play");
		Assert.True(Sdk.Until(() => InputAwaited()));
		return DiggyCubesGameScene.Instance;
	}

	static T Component<T>(string path) where T : Component
	{
		GameObject go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<T>();
	}

	internal static bool InputAwaited()
	{
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		return game != null && game.DiggyGameFlow.CurrentState != null
			&& game.GetCurrentDiggyCubesFlowState() == (int)DiggyCubesFlow.GameState.WaitForUserInput;
	}

	static int TypeAt(DiggyCubesGameScene game, int x, int y)
	{
		return GameScene.GetCubeFromGameTile(game.DCGameBoardProperty[x, y]).Type;
	}

	// The tiles of the cluster of one type that holds (x, y), with the types given.
	internal static List<Vector2> Cluster(int[,] types, int x, int y)
	{
		List<Vector2> cluster = new List<Vector2> { new Vector2(x, y) };
		for (int i = 0; i < cluster.Count; i++)
			foreach (Vector2 step in new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) })
			{
				Vector2 next = new Vector2(cluster[i].x + step.x, cluster[i].y + step.y);
				if (next.x >= 0 && next.y >= 0 && next.x < types.GetLength(0) && next.y < types.GetLength(1) && !cluster.Contains(next)
					&& types[(int)next.x, (int)next.y] == types[x, y])
					cluster.Add(next);
			}
		return cluster;
	}

	internal static void Tap(DiggyCubesGameScene game, int x, int y)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(game.DCGameBoardProperty[x, y].UserData.position);
		UnityEngine.Input.SetTouch(0, screen, TouchPhase.Began);
		EngineHost.Frame();
		UnityEngine.Input.SetTouch(0, screen, TouchPhase.Ended);
		EngineHost.Frame();
	}

	[Fact]
	public void TheChosenLevelOfTheListIsLoadedWithItsBoard()
	{
		DiggyCubesGameScene game = PlayFromTheStart("2");

		Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal("2", game.LevelName);
		Assert.Equal(new List<string> { "Board_02" }, game.LevelBoards);
		Assert.Equal(8, game.BoardWidth);
		Assert.Equal(8, game.BoardHeight);
		Assert.All(game.DCGameBoardProperty.AllTilesByRow(), tile => Assert.NotNull(GameScene.GetCubeFromGameTile(tile)));
		Assert.Equal("20", Component<Text>("UI/InGameHUD/Moves").text);
		Assert.Equal("0", Component<Text>("UI/InGameHUD/Score").text);
	}

	[Fact]
	public void ASwapMakingAClusterClearsItAndCountsScoreAndAMove()
	{
		DiggyCubesGameScene game = PlayFromTheStart("2");
		int width = game.BoardWidth, height = game.BoardHeight;
		int[,] types = new int[width, height];
		for (int x = 0; x < width; x++)
			for (int y = 0; y < height; y++) types[x, y] = TypeAt(game, x, y);

		// The first swap of two neighbours that puts three or more of one type together.
		int ax = 0, ay = 0, bx = 0, by = 0, type = 0;
		List<Vector2> cluster = null;
		for (int i = 0; cluster == null && i < width * height * 2; i++)
		{
			ax = i / 2 % width; ay = i / 2 / width; bx = ax + i % 2; by = ay + 1 - i % 2;
			if (bx >= width || by >= height) continue;
			int[,] swapped = (int[,])types.Clone();
			swapped[ax, ay] = types[bx, by];
			swapped[bx, by] = types[ax, ay];
			cluster = new[] { Cluster(swapped, ax, ay), Cluster(swapped, bx, by) }.FirstOrDefault(c => c.Count >= 3);
			type = cluster == null ? 0 : swapped[(int)cluster[0].x, (int)cluster[0].y];
		}
		Assert.NotNull(cluster);
		int stat = game.GetStatIndex(game.DCGameBoardProperty.AllTilesByRow().Select(t => GameScene.GetCubeFromGameTile(t)).First(c => c.Type == type));

		Tap(game, ax, ay);
		Tap(game, bx, by);
		Assert.True(Sdk.Until(() => game.GetCurrentDiggyCubesFlowState() != (int)DiggyCubesFlow.GameState.WaitForUserInput, 10));
		Assert.True(Sdk.Until(() => InputAwaited()));

		Assert.True(game.DCGameStats.Score > 0);
		Assert.Equal(game.DCGameStats.Score.ToString(), Component<Text>("UI/InGameHUD/Score").text);
		Assert.Equal("19", Component<Text>("UI/InGameHUD/Moves").text);
		Assert.True(game.DCGameStats.GetStat(stat) >= cluster.Count);
		Assert.All(game.DCGameBoardProperty.AllTilesByRow(), tile => Assert.NotNull(GameScene.GetCubeFromGameTile(tile)));
	}
}
