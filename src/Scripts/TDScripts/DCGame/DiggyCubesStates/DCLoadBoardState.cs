/*
 * Builds the board for a level. The first entry loads the level and later entries load the next
 * board, then the scene is reloaded, the checkered tiles updated and the starting cubes, bombs,
 * whirlpools and cages placed. OnUpdate hands over to InitializeBoard on its first call, so all of
 * this finishes inside OnEnter.
 */
using System;
using Holoville.HOTween.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class DCLoadBoardState : DCBaseState
{
	/// <summary>
	/// Set true on the first entry and never cleared in this class.
	/// </summary>
	public bool isFromInitialization;
	private bool willGoToBriefingState = true;

	public DCLoadBoardState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		if (willGoToBriefingState)
		{
			isFromInitialization	= true;
			gameScene.LoadLevel();
			willGoToBriefingState = false;
		}
		else
		{
			gameScene.LoadNextBoard();
		}
		
		gameScene.transform.localPosition = new Vector3(1000f, 1000f, 1f);
		
		gameScene.DiggyCubesReloadBoard();
		UpdateCheckeredTiles();
		SetupStartingCubes();
	}

	public override GameFlow.State OnUpdate() {

		return GetGameFlow().GetState(DiggyCubesFlow.GameState.InitializeBoard);
    }

	private void UpdateCheckeredTiles() {
		var gameBoard = gameScene.DCGameBoardProperty;

		foreach (GameTile<Transform> gameTile in gameBoard.AllTilesByRow())
		{
			Tile tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData);
			// Passes the row (Y) before the column (X).
			if (tile is DCTile) {
				((DCTile)tile).UpdateCheckeredTile(gameTile.Y, gameTile.X);
			}
		}
	}
	
	private void SetupStartingCubes()
	{
		// Play Sfx
		DCSoundManager.GetInstance().PlaySfx("CubesPassingThroughBoardsIn", true, 0f);

		foreach (GameTile<Transform> gameTile in GetGameScene().DCGameBoardProperty.AllTilesByRow())
		{
			Tile tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData);
			// Breakable tiles get the board's Y offset before the normal or blocked test, so
			// blocked ones are offset too.
			if (tile != null && tile as DCBreakableTile != null)	// Casting check for MakeStrip off-screen tiles
			{
				((DCBreakableTile)tile).SetYOffset(gameScene.BoardYOffset);
			}

			// Tiles that are not normal, or are blocked, get no cube, bomb, whirlpool or cage.
			if (!tile.IsNormal || tile.IsBlocked) continue;
			
			int x = (int)gameTile.X;
			int y = (int)gameTile.Y;
			int type = gameScene.GetCubeIndexData(x, y);

			// A value of -1 in the level data means a random cube type. A value of -2 means no
			// cube, which also skips the bomb, whirlpool and cage steps for that tile.
			if (type == -1) {
				type = gameScene.GetRandomCubeType();
			} else if (type == -2) continue;

			// Check for out of bounds
			if (type < 0 || type >= gameScene.cubePrefabs.Length)	Debug.LogError("Trying to spawn cube out of bounds at index " + type);
			
			Vector3 newPosition = new Vector3(gameTile.X, gameTile.Y, 1f);
			
			// Just to prevent from going out of bounds
			type = Mathf.Clamp(type, 0, gameScene.cubePrefabs.Length - 1);
				
			gameScene.spawnCube(gameScene.cubePrefabs[type], gameTile, newPosition, false, 1f, Random.Range(1f, 1.5f));

			int combinationPlacementTries = 0;
			// Combinations are removed pass after pass until one finds none, stopping after 20
			// passes so a board that keeps matching cannot loop forever.
			while (true)
			{
				//Reset the combination checking status
				gameScene.CombinationsCount = 0;

				gameScene.CheckAndRemoveCombinations();
				
				if (gameScene.CombinationsCount == 0)
				{
					break;
				}
				
				++combinationPlacementTries;
				if(combinationPlacementTries >= 20)
				{
					break;
				}
			}

			// The bomb data is indexed by row then column, and Enum.Parse throws if the string is
			// not a CubeStatus name.
			var bombType = (CubeStatus)Enum.Parse(typeof(CubeStatus), gameScene.DCLevelDataProperty.boardBombsData[y][x]);
			if (bombType != global::CubeStatus.Normal) {
				// Set bombs
				var levelCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
				if (levelCube != null) {
					levelCube.SetCubeStatus(bombType);
				}
			}

			if (gameScene.DCLevelDataProperty.whirlpoolData[y][x]) {
				var whirlpool = DCPrefabsHolder.Instance.InstantiatePrefab(DCPrefabsHolder.PREFAB_IDS.WHIRLPOOL);
				whirlpool.transform.parent = tile.transform;
				((DCTile)tile).isWhirlpool = true;
				// The whirlpool is parented to the tile and placed 0.75 units below its centre.
				whirlpool.transform.localPosition = new Vector3(0, -0.75f, 0);
			}

			type = gameScene.GetCageIndexData(x, y);

			// Check if cage data is nothing
			if(type < 0)	continue;

			var dcCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;

			// Obtain cage to spawn for the cube
			DCBlocker blocker = gameScene.obstaclePrefabs[type].GetComponent<DCBlocker>();
			// Spawn at behind so it will appear below everything
			Transform newObstacle = gameScene.spawnCage(gameScene.obstaclePrefabs[type], gameTile, 	new Vector3(gameTile.X, gameTile.Y, 0));
			blocker = newObstacle.GetComponent<DCBlocker>();
			// Multiplying blockers keep a reference to their prefab and are registered with the
			// scene's multiplying-blocker list.
			if (blocker != null && blocker.IsMultiplying)
			{
				blocker.blockerPrefab = gameScene.obstaclePrefabs[type];
				gameScene.MultiplyingBlockers.AddObstacle(gameTile);
			}
		}

		// Runs once, after every tile is set up, so the border is built around the finished board.
		gameScene.BorderSetup.SetupBoardBorder(gameScene);
	}
}
