/*
 * Shows move hints after the player has idled: while the scene waits for input, has valid moves
 * and is not in a tutorial, Update accumulates frame time, and once it reaches HINT_TIME seconds
 * it resets and animates the cube of every unblocked hint tile. Any other state zeroes the timer,
 * so the delay restarts after each interruption. SetupHints must run before the first Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCHints : MonoBehaviour
{
	private float hintTimer = 0f;
	[SerializeField]
	private float HINT_TIME = 2f;
	private DiggyCubesGameScene gameScene;

	public void SetupHints (DiggyCubesGameScene gameScene)
	{
		this.gameScene = gameScene;
	}

	void Update ()
	{

		if (!gameScene.HasValidMoves || gameScene.DiggyGameFlow.CurrentState.Id != (int)DiggyCubesFlow.GameState.WaitForUserInput ||
			gameScene.Tutorial_System.IsInTutorial)
		{
			hintTimer = 0f;
			return;
		}

		hintTimer += Time.deltaTime;

		if (hintTimer >= HINT_TIME)
		{
			hintTimer = 0f;
			List<GameTile<Transform>> tilesToShowHintsFor = gameScene.HintTiles;
			if (tilesToShowHintsFor != null)
			foreach (GameTile<Transform> gameTile in tilesToShowHintsFor)
			{
				if (DiggyCubesGameScene.GetBlockerFromGameTile (gameTile) == null)
				{
					DCCube dcCube = (DCCube)GameScene.GetCubeFromGameTile (gameTile, 1);

					dcCube.AnimateHint ();
				}
			}
		}
	}

	void OnDestroy ()
	{
		gameScene = null;
	}
}
