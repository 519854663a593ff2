using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameState = DiggyCubesFlow.GameState;

// A level's end through the game scene's flow, from the map's Play: won, lost, the offers on the way, each objective's end.
public class FlowTests : IDisposable
{
	public void Dispose()
	{
		EngineHost.Reset();
		Debug.isDebugBuild = false;
	}

	static GameState State(DiggyCubesGameScene game)
	{
		return (GameState)game.GetCurrentDiggyCubesFlowState();
	}

	// Plays swaps as the player, the first the board offers each time, until the flow reaches the given state; the frames
	// in between are those of a slow device (the level's end sets off its bombs and cascades for minutes of play).
	static void PlayUntil(DiggyCubesGameScene game, GameState end)
	{
		for (int frame = 0; frame < 20000 && State(game) != end; frame++)
		{
			if (State(game) != GameState.WaitForUserInput)
			{
				EngineHost.Frame(0.25f);
				continue;
			}
			Swap(game);
			Assert.True(Sdk.Until(() => State(game) != GameState.WaitForUserInput, 10));
		}
		Assert.Equal(end, State(game));
	}

	// The first swap the board offers, as the player taps it.
	static void Swap(DiggyCubesGameScene game)
	{
		var move = game.DCGameBoardProperty.GetPossibleMoves(t => GameScene.GetCubeFromGameTile(t).Type, t => GameScene.GetCubeFromGameTile(t) != null).First();
		StartTests.Tap(game, (int)move.From.X, (int)move.From.Y);
		StartTests.Tap(game, (int)move.To.X, (int)move.To.Y);
	}

	static bool Displayed(string screen)
	{
		return uGUIScreenManager.GetInstance() != null && uGUIScreenManager.GetInstance().GetActiveScreen(screen) != null;
	}

	// The level played from the map, as its briefing's Play starts it, by a player who has reached lastLevel.
	static DiggyCubesGameScene PlayFromTheMap(int level, int lastLevel)
	{
		MapTests.OpenMap(lastLevel);
		UnityEngine.Random.InitState(1);
		MapTests.Tap("Level" + level, "MapLevelBriefingScreen/PlayButton");
		Assert.True(Sdk.Until(() => StartTests.InputAwaited()));
		return DiggyCubesGameScene.Instance;
	}

	// Level 3 down to its last move (as the game's cheats take it), played without collecting its treasures, with two
	// hearts left: the offer shows them.
	static DiggyCubesGameScene RunOutOfMoves()
	{
		DiggyCubesGameScene game = PlayFromTheMap(3, 3);
		UserItemHandler.GetInstance().Controller.UseHeart((uint)PlayerProfile.GetInstance().GetHearts() - 2);
		game.CheatTakeMeDownToOne();
		PlayUntil(game, GameState.Roulette);
		Assert.Equal(0, game.GetRemainingMoves());
		Assert.False(game.IsEndOfGame());
		Assert.True(Sdk.Until(() => Displayed("Pre-Roulette Screen")));
		Assert.Equal(2, Enumerable.Range(1, 4).Count(i => GameObject.Find("UI/Pre-Roulette Screen/Main/Hearts/Heart" + i) != null));
		return game;
	}

	[Fact]
	public void ALevelWonConvertsItsMovesShowsItsStarsAndGoesOnToTheNextLevel()
	{
		// Level 1's score is reached before its moves run out, and the moves left over become bombs and score.
		DiggyCubesGameScene game = PlayFromTheMap(1, 1);
		PlayUntil(game, GameState.EndGame);

		Assert.True(game.IsLevelWon());
		Assert.Equal(0, game.GetRemainingMoves());
		Assert.True(game.DCGameStats.MoveUsed > game.movesUsedBeforeMovesComp);
		Assert.True(Sdk.Until(() => Displayed("WinScreen")));
		Assert.Equal(game.DCGameStats.Score.ToString(), GameObject.Find("UI/WinScreen/Score").GetComponent<Text>().text);
		Assert.NotNull(GameObject.Find("UI/WinScreen/Star3"));
		Assert.Equal(2, PlayerProfile.GetInstance().GetLastUnlockedLevel());
		Assert.Equal(0, DCQuestManager.GetInstance().CurrentDailyQuest.levelGoal);

		MapTests.Tap("UI/WinScreen/Next");
		Assert.True(Sdk.Until(() => StartTests.InputAwaited() && DiggyCubesGameScene.Instance.LevelName == "2"));
	}

	[Fact]
	public void ALevelIsLostWhenItsMovesRunOutAndTheOffersAreDeclined()
	{
		DiggyCubesGameScene game = RunOutOfMoves();

		MapTests.Tap("UI/Pre-Roulette Screen/Main/Close");
		Assert.True(Sdk.Until(() => Displayed("LoseScreen")));
		Assert.Equal(GameState.EndGame, State(game));
		Assert.False(game.IsLevelWon());

		MapTests.Tap("UI/LoseScreen/Close");
		Assert.True(Sdk.Until(() => Application.loadedLevelName == "AdventureMap_BC2"));
	}

	// Five more moves bought on the offer end the roulette: the level goes on with them; when they run out too, the offer
	// comes again and waits for the player.
	[Fact]
	public void FiveMoreMovesAreRefusedWithoutGoldAndBoughtWithItResumeTheLevel()
	{
		DiggyCubesGameScene game = RunOutOfMoves();

		MapTests.Tap("UI/Pre-Roulette Screen/Main/Body/PlusFiveMoves");
		Assert.Equal(0, game.GetRemainingMoves());
		Assert.True(GameObject.Find("NGUI/GetGold").GetComponent<UIPanel>().enabled);
		Assert.Equal(GameState.Roulette, State(game));

		PlayerProfile.GetInstance().DebugGiveGold(12);
		MapTests.Tap("UI/Pre-Roulette Screen/Main/Body/PlusFiveMoves");
		Assert.Equal(0, PlayerProfile.GetInstance().GetGold());
		Assert.True(Sdk.Until(() => StartTests.InputAwaited()));
		Assert.Equal("5", GameObject.Find("UI/InGameHUD/Moves").GetComponent<Text>().text);

		game.CheatTakeMeDownToOne();
		PlayUntil(game, GameState.Roulette);
		Assert.True(Sdk.Until(() => Displayed("Pre-Roulette Screen")));
		Assert.Equal(GameState.Roulette, State(game));
	}

	// Level 4 from the start's list, its swaps played from a seed that meets its goal with ten or more of its 25 moves
	// left: those moves become bombs, which go off with the cascades they make, and the Win screen follows within three
	// minutes of play.
	[Fact]
	public void ALevelWonWithMovesLeftReachesItsWinScreenWithinThreeMinutesOfItsGoal()
	{
		DiggyCubesGameScene game = StartTests.PlayFromTheStart("4");
		UnityEngine.Random.InitState(11);
		while (!game.IsEndOfGame() && game.GetRemainingMoves() > 0)
		{
			if (State(game) == GameState.WaitForUserInput)
			{
				Swap(game);
				Assert.True(Sdk.Until(() => State(game) != GameState.WaitForUserInput, 10));
			}
			EngineHost.Frame();
		}
		float goal = Time.time;
		Assert.True(game.GetRemainingMoves() >= 10);

		while (!Displayed("WinScreen") && Time.time < goal + 180)
			EngineHost.Frame();
		Assert.True(Displayed("WinScreen"));
	}

	// A cleared cube plays its collect clip, whose animation event despawns it (DCCube.OnDestroyAnimationComplete).
	[Fact]
	public void ClearedCubesAreDespawnedByTheirCollectClipsEvent()
	{
		DiggyCubesGameScene game = StartTests.PlayFromTheStart("3");
		Func<int> boardCubes = () => game.DCGameBoardProperty.AllTilesByRow().Count(t => GameScene.GetCubeFromGameTile(t) != null);

		Swap(game);
		Assert.True(Sdk.Until(() => State(game) != GameState.WaitForUserInput, 10));
		Assert.True(Sdk.Until(() => StartTests.InputAwaited() && UnityEngine.Object.FindObjectsOfType<DCCube>().Length == boardCubes()));
		Assert.True(game.DCGameStats.Score > 0);
	}

	// In a development build the HUD's button opens the in-level cheats (level 3, its treasures as its objectives).
	static DiggyCubesGameScene Cheat(string cheat)
	{
		Debug.isDebugBuild = true;
		DiggyCubesGameScene game = PlayFromTheMap(3, 3);
		MapTests.Tap("UI/InGameHUD/CheatsButton");
		Assert.True(game.UGuiHUD.IsCheatsScreenDisplayed);
		MapTests.Tap("UI/InGameHUD/Cheats/" + cheat);
		return game;
	}

	// A win with three stars ends the level at the next quiet board on the Win screen.
	[Fact]
	public void TheInLevelCheatsWinTheLevel()
	{
		DiggyCubesGameScene game = Cheat("Win3Stars");
		PlayUntil(game, GameState.EndGame);
		Assert.True(Sdk.Until(() => Displayed("WinScreen")));
		Assert.True(game.IsLevelWon());
	}

	// The cheats' loss takes the moves; five more moves on the no-more-moves screen with too little gold (its AddMoves
	// called as the button calls it, so that what it throws fails the test): the gold offer shows on it, and it still
	// offers the moves, then ends the level lost on Close.
	[Fact]
	public void AddMovesWithTooLittleGoldShowsTheGoldOfferAndComesBack()
	{
		DiggyCubesGameScene game = Cheat("Lose");
		Assert.True(Sdk.Until(() => State(game) == GameState.NoMoreMoves));
		Assert.Equal("0/3", GameObject.Find("UI/NoMoreMoves/Objectives/Goal1").GetComponent<UILabel>().text);

		GameObject.Find("UI/NoMoreMoves").GetComponent<NoMoreMovesUI>().OnAddMovesClicked();
		Assert.NotNull(GameObject.Find("UI/NoMoreMoves/GetGold"));
		Assert.Equal(0, game.GetRemainingMoves());
		Assert.Equal(GameState.NoMoreMoves, State(game));
		MapTests.Tap("UI/NoMoreMoves/Close");
		Assert.True(Sdk.Until(() => Displayed("LoseScreen")));
		Assert.False(game.IsLevelWon());
	}

	[Fact]
	public void ThePauseMenuQuitsTheLevelForTheMap()
	{
		DiggyCubesGameScene game = PlayFromTheMap(1, 3);

		MapTests.Tap("UI/InGameHUD/Pause");
		Assert.True(Sdk.Until(() => Displayed("OptionScreen")));
		Assert.Equal(GameState.Pause, State(game));

		MapTests.Tap("UI/OptionScreen/InGameButtons/Quit");
		Assert.True(Sdk.Until(() => Application.loadedLevelName == "AdventureMap_BC2"));
	}

	// Each kind of objective ends the level once its last goal is counted, as clearing the board counts it: the score,
	// the cubes of each colour asked for, the target tiles, the cubes of a rescue, the litter (eels).
	[Fact]
	public void EachObjectiveTypeEndsTheLevelWithItsLastGoal()
	{
		var levels = new[] { ("1", DiggyCubesGameScene.LevelObjectiveType.BeatScore), ("2", DiggyCubesGameScene.LevelObjectiveType.CollectCube),
			("3", DiggyCubesGameScene.LevelObjectiveType.CollectTarget), ("4", DiggyCubesGameScene.LevelObjectiveType.Rescue),
			("5", DiggyCubesGameScene.LevelObjectiveType.CollectLitter) };
		foreach ((string level, DiggyCubesGameScene.LevelObjectiveType type) in levels)
		{
			DiggyCubesGameScene game = StartTests.PlayFromTheStart(level);
			DiggyCubesGameScene.DCLevelData data = game.DCLevelDataProperty;
			Assert.Equal(type, game.GetLevelObjectiveType);
			var goals = new List<Action>();
			if (type == DiggyCubesGameScene.LevelObjectiveType.BeatScore)
				goals.Add(() => game.DCGameStats.TrackScore(data.scoreObjective));
			for (int i = 0; i < data.collectCubesObjectives.Length; i++)
			{
				DCCube cube = game.GetCubePrefabOfType(i + 1).GetComponent<DCCube>();
				for (int n = 0; n < data.collectCubesObjectives[i]; n++) goals.Add(() => game.CollectibleHelper.TrackCollectionOfTileWithCube(cube));
			}
			foreach (KeyValuePair<string, int> goal in data.objectiveTileGoals)
				for (int n = 0; n < goal.Value; n++) goals.Add(() => game.DCGameStats.TrackTileObjectives(goal.Key, 1));
			Assert.NotEmpty(goals);
			foreach (Action goal in goals)
			{
				Assert.False(game.IsEndOfGame(), level);
				goal();
			}
			Assert.True(game.IsEndOfGame(), level);
			Assert.True(game.IsLevelWon(), level);
		}
	}
}
