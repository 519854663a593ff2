
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BoardTests
{
	readonly ITestOutputHelper output;
	public BoardTests(ITestOutputHelper output) { this.output = output; }

	static DiggyCubesGameScene Play(int level, int seed = 1)
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Random.InitState(seed);
		EngineHost.LoadScene("OpeningScene");
		Assert.True(Sdk.Until(() => GameObject.Find("Map/LevelList") != null && GameObject.Find("Map/LevelList").GetComponent<UIPopupList>().items.Count > 0));
		PlayerProfile.GetInstance().SelectedLevel = level;
		SceneTransitionManager.ChangeScene("IngameLoader");
		Assert.True(Sdk.Until(() => InputAwaited()));
		return DiggyCubesGameScene.Instance;
	}

	static bool InputAwaited()
	{
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		return game != null && game.DiggyGameFlow.CurrentState != null
			&& game.GetCurrentDiggyCubesFlowState() == (int)DiggyCubesFlow.GameState.WaitForUserInput;
	}

	static string Board(DiggyCubesGameScene game)
	{
		return string.Join("\n", Enumerable.Range(0, game.BoardHeight).Select(y => string.Concat(Enumerable.Range(0, game.BoardWidth).Select(x =>
		{
			GameTile<Transform> tile = game.DCGameBoardProperty[x, y];
			if (!tile.UserData.GetComponent<Tile>().IsNormal) return '#';
			DCCube cube = GameScene.GetCubeFromGameTile(tile) as DCCube;
			char c = cube == null ? '.' : cube.CubeStatusProperty == CubeStatus.Normal ? cube.name[0] : char.ToLower(cube.name[0]);
			return DiggyCubesGameScene.GetBlockerFromGameTile(tile) != null ? '*' : c;
		}))));
	}

	[Theory]
	[InlineData(2)] [InlineData(4)] [InlineData(5)] [InlineData(7)] [InlineData(9)] [InlineData(10)]
	public void Probe(int level)
	{
		DiggyCubesGameScene game = Play(level);
		output.WriteLine(Board(game));
	}
}
