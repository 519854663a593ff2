using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Pets in a level from the start (its tutorial done): equipped through the profile, filled with mana as cubes clear, picked on the HUD,
// aimed on the board and fired.
public class PetTests
{
	static DiggyCubesGameScene PlayWithPets(string level, params string[] pets)
	{
		Sdk.NewDevice(Sdk.ClosedServer);
		Random.InitState(1);
		EngineHost.LoadScene("OpeningScene");
		UIPopupList list = null;
		Assert.True(Sdk.Until(() => GameObject.Find("Map/LevelList") != null && (list = GameObject.Find("Map/LevelList").GetComponent<UIPopupList>()).items.Count > 0));
		PlayerProfile.GetInstance().SetTutorialComplete("Level_" + level);
		foreach (string pet in pets) PlayerProfile.GetInstance().AddPUBToInventory(pet);
		PlayerProfile.GetInstance().SetEquippedGachapon(pets);
		list.value = level;
		MapTests.Press("Map/Play");
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.WaitForUserInput)));
		return DiggyCubesGameScene.Instance;
	}

	static bool InState(DiggyCubesFlow.GameState state)
	{
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		return game != null && game.DiggyGameFlow.CurrentState != null && game.GetCurrentDiggyCubesFlowState() == (int)state;
	}

	static void Tap(DiggyCubesGameScene game, GameTile<Transform> tile)
	{
		StartTests.Tap(game, (int)tile.X, (int)tile.Y);
	}

	static Cube CubeAt(GameTile<Transform> tile)
	{
		return GameScene.GetCubeFromGameTile(tile);
	}

	// Swaps that clear clusters until the pet's mana is full.
	static void FillWithMana(DiggyCubesGameScene game, DCGachapon pet)
	{
		for (int swaps = 0; !pet.IsManaRequirementMet; swaps++)
		{
			Assert.True(swaps < 15, "mana " + game.Mana);
			var move = game.DCGameBoardProperty.GetPossibleMoves(t => CubeAt(t).Type, t => CubeAt(t) != null).First();
			Tap(game, move.From);
			Tap(game, move.To);
			Assert.True(Sdk.Until(() => !InState(DiggyCubesFlow.GameState.WaitForUserInput), 10));
			Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.WaitForUserInput)));
		}
	}

	static void Press(string path)
	{
		GameObject.Find(path).GetComponent<Button>().OnSubmit(null);
		EngineHost.Frame();
	}

	static uGachaponView Slot(int i)
	{
		return DiggyCubesGameScene.Instance.UGuiHUD.GetGachaponView(i - 1);
	}

	static ClusterMatch<Transform> Removed(DiggyCubesGameScene game)
	{
		return ((DCDetermineRemovables)game.DiggyGameFlow.GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables)).OriginalCluster;
	}

	// The pet picked on the HUD, fired at the tile tapped: the tiles its power clears, as the game determined them.
	static ClusterMatch<Transform> PickAndAim(DiggyCubesGameScene game, int slot, int x, int y)
	{
		Press("UI/InGameHUD/Pet" + slot);
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.GachaSelectTarget), 10));
		Tap(game, game.DCGameBoardProperty[x, y]);
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.BoardAnimation)));
		return Removed(game);
	}

	[Fact]
	public void AFullPetIsPickedAimedAndFiredClearingItsShape()
	{
		DiggyCubesGameScene game = PlayWithPets("2", "PUFFER_FISH");
		uGachaponView view = Slot(1);
		Assert.Equal("PUFFER_FISH", view.Gachapon.GachaponId);
		Assert.False(Slot(2).gameObject.activeSelf);
		FillWithMana(game, view.Gachapon);
		Assert.Equal(1f, GameObject.Find("UI/InGameHUD/Pet1/Charge").GetComponent<Image>().fillAmount);
		int mana = game.Mana, score = game.DCGameStats.Score, moves = game.GetRemainingMoves();

		Press("UI/InGameHUD/Pet1");
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.GachaSelectTarget), 10));
		List<GameTile<Transform>> shape = new List<GameTile<Transform>>();
		for (int x = 2; x <= 4; x++)
			for (int y = 2; y <= 4; y++) shape.Add(game.DCGameBoardProperty[x, y]);
		List<Cube> hit = shape.Select(CubeAt).ToList();
		Dictionary<int, int> stats = hit.Select(game.GetStatIndex).Distinct().ToDictionary(i => i, i => game.DCGameStats.GetStat(i));
		Tap(game, game.DCGameBoardProperty[3, 3]);
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.GachaExecuteAction), 10));
		Assert.Equal(mana - view.Gachapon.GetCurrentManaCost(), game.Mana);
		Assert.True(Sdk.Until(() => !InState(DiggyCubesFlow.GameState.GachaExecuteAction)));
		DCGachaponAnimationEffect[] plungers = view.GetComponentsInChildren<DCGachaponAnimationEffect>(true);
		Assert.NotEmpty(plungers);
		Assert.All(plungers, fx => Assert.False(Holoville.HOTween.HOTween.IsTweening(fx.transform)));
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.BoardAnimation)));
		Assert.Equal(shape.Count, Removed(game).Count);
		Assert.All(shape, tile => Assert.True(Removed(game).IsInCluster(tile)));
		Assert.True(Sdk.Until(() => InState(DiggyCubesFlow.GameState.SpawnCubes)));

		Assert.True(game.DCGameStats.Score > score);
		foreach (var group in hit.GroupBy(game.GetStatIndex))
			Assert.True(game.DCGameStats.GetStat(group.Key) >= stats[group.Key] + group.Count());
		Assert.Equal(moves, game.GetRemainingMoves());
	}

	[Fact]
	public void APetWithoutFullManaIsNotPicked()
	{
		DiggyCubesGameScene game = PlayWithPets("2", "PUFFER_FISH");
		Assert.False(Slot(1).Gachapon.IsManaRequirementMet);

		Press("UI/InGameHUD/Pet1");
		Tap(game, game.DCGameBoardProperty[3, 3]);

		Assert.False(Slot(1).IsSelectingTarget);
		Assert.True(InState(DiggyCubesFlow.GameState.WaitForUserInput));
		Assert.Same(game.DCGameBoardProperty[3, 3], game.PickedGameTile);
	}

	[Fact]
	public void ARandomTargetPetFiresWhenPickedWithoutAiming()
	{
		DiggyCubesGameScene game = PlayWithPets("2", "BUBBLE_FISH");
		DCGachapon pet = Slot(1).Gachapon;
		FillWithMana(game, pet);

		Press("UI/InGameHUD/Pet1");
		List<DiggyCubesFlow.GameState> states = new List<DiggyCubesFlow.GameState>();
		Assert.True(Sdk.Until(() => { states.Add((DiggyCubesFlow.GameState)game.GetCurrentDiggyCubesFlowState()); return InState(DiggyCubesFlow.GameState.BoardAnimation); }));

		Assert.DoesNotContain(DiggyCubesFlow.GameState.GachaSelectTarget, states);
		Assert.Contains(DiggyCubesFlow.GameState.GachaExecuteAction, states);
		Assert.Equal(pet.GetCurrentNumberOfTargets(), Removed(game).Count);
		Assert.NotNull(CubeAt(Removed(game).GetTileAt(0)));
	}

	[Fact]
	public void ManaIsBoughtWithGoldOnlyWhenThePlayerHasEnough()
	{
		DiggyCubesGameScene game = PlayWithPets("2", "SHURI_KEN", "GEIKO");
		PlayerProfile.GetInstance().DebugGiveGold(4);
		Press("UI/InGameHUD/Mana");
		Assert.True(game.UGuiHUD.isManaFillPopUpDisplayed);
		Press("UI/InGameHUD/Mana/Fill/Buy");
		Assert.True(Sdk.Until(() => uGUIScreenManager.GetInstance().GetActiveScreen("GetGold") != null, 100));
		Assert.Equal(4, PlayerProfile.GetInstance().GetGold());
		Assert.Equal(0, game.Mana);
		Assert.False(game.UGuiHUD.isManaFillPopUpDisplayed);
		Press("UI/GetGold/CloseButton");
		Assert.True(Sdk.Until(() => game.UGuiHUD.gameObject.activeSelf, 100));

		PlayerProfile.GetInstance().DebugGiveGold(1);
		Press("UI/InGameHUD/Mana");
		Press("UI/InGameHUD/Mana/Fill/Buy");
		Assert.Equal(0, PlayerProfile.GetInstance().GetGold());
		Assert.Equal(PlayerProfile.GetInstance().GetMaxMana(), game.Mana);

		ClusterMatch<Transform> column = PickAndAim(game, 2, 5, 3);
		Assert.Equal(game.BoardHeight, column.Count);
		Assert.All(Enumerable.Range(0, game.BoardHeight), y => Assert.True(column.IsInCluster(5, (uint)y)));
	}
}
