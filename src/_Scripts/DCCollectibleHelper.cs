/*
 * Applies tile and cube collections to the current game scene: score, objective tracking and HUD
 * updates. SetupCollectibleHelper must run first, since the tracking and HUD steps read the stored
 * scene, and OnDestroy drops that reference. The four Collect methods share one flow: reject
 * anything that is not a DCTile or is already at level 0, call Collect, and add ScorePerLevel to
 * the caller's running score; three of them first check a source-specific collect flag. When the
 * level reaches 0 they count the objective and, for breakable tiles, add the full-break bonus and
 * refresh objectives, with a fly-to-HUD animation if the level lists that objective.
 */
using UnityEngine;

public class DCCollectibleHelper : MonoBehaviour
{
	private DiggyCubesGameScene gameScene;

	// Use this for initialization
	public void SetupCollectibleHelper (DiggyCubesGameScene gameScene) 
	{
		this.gameScene = gameScene;	
	}

	void OnDestroy ()
	{
		gameScene = null;
	}

	/// <summary>
	/// Tracks the collection of tile with cube.
	/// </summary>
	public void TrackCollectionOfTileWithCube (Cube cube)
	{
		// Adds one to the scene stat that the scene maps this cube to.
		int statIndex = gameScene.GetStatIndex (cube);

		gameScene.DCGameStats.TrackStat (statIndex, 1);
	}

	/// <summary>
	/// Collects the tile as objective from bomb blast.
	/// If the gameTile is a blocker or the tile can't be collected, returns false, otherwise true
	/// </summary>
	public bool CollectAsObjectiveTileFromBombBlast (GameTile<Transform> gameTile, ref int accumulatedScore)
	{
		// Blocked tiles are rejected before the tile under the game tile is resolved from its
		// UserData.
		DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile (gameTile);

		if (blocker != null)
			return false;

		Tile tile = GameScene.GetTileFromObject (gameTile.UserData);
		DCTile dcTile = tile as DCTile;

		if (dcTile == null || dcTile.Level == 0)
			return false;
		if (!dcTile.CollectOnBlast)
			return false;

		dcTile.Collect ();
		// Score is added for every collected layer, not only the last; e.g. with accumulatedScore
		// 100, ScorePerLevel 10 and bonusScoreOnFullBreak 50, a collect that leaves Level at 0
		// ends at 160, otherwise at 110.
		accumulatedScore += dcTile.ScorePerLevel;
		int score = dcTile.ScorePerLevel;


		// Level is read again after Collect, so this branch marks the collect that emptied the
		// tile.
		if (dcTile.Level == 0) 
		{
			gameScene.DCGameStats.TrackTileObjectives (dcTile.ObjectiveIdProperty.ToString(), 1);

			if (dcTile is DCBreakableTile)
			{
				DCBreakableTile breakableTile = dcTile as DCBreakableTile;

				if (breakableTile.bonusScoreOnFullBreak > 0)
				{
					accumulatedScore += breakableTile.bonusScoreOnFullBreak;
					score += breakableTile.bonusScoreOnFullBreak;
				}

				//Fly anim to HUD
				string debugName = dcTile.gameObject.name.Replace ("(Clone)", string.Empty);
				// Only objectives listed in the level's goals animate to the HUD, refreshing
				// objectives from the animation's completion delegate; other breakable tiles
				// refresh at once.
				if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString()))
				{
					gameScene.UGuiHUD.PlaySwimToHudAnimation (dcTile.transform.position, dcTile.gameObject , false, delegate{
						//done at his point
						gameScene.UGuiHUD.UpdateObjectives();

					});	
				} 
				else
				{
					gameScene.UGuiHUD.UpdateObjectives();
				}
			}


		}

		// True means a layer was collected, whether or not the tile is now at level 0.
		return true;
	}

	/// <summary>
	/// Same flow as the bomb-blast version but gated by CollectOnRadius, taking the tile already
	/// resolved, and with no blocker check.
	/// </summary>
	public bool CollectAsObjectiveTileFromClusterRadius (Tile tile, GameTile<Transform> gameTile, ref int accumulatedScore)
	{
		DCTile dcTile = tile as DCTile;

		if (dcTile == null || dcTile.Level == 0)
			return false;
		if (!dcTile.CollectOnRadius)
			return false;

		dcTile.Collect ();
		accumulatedScore += dcTile.ScorePerLevel;
		int score = dcTile.ScorePerLevel;

		if (dcTile.Level == 0) 
		{
			gameScene.DCGameStats.TrackTileObjectives (dcTile.ObjectiveIdProperty.ToString(), 1);

			if (dcTile is DCBreakableTile)
			{
				DCBreakableTile breakableTile = dcTile as DCBreakableTile;

				if (breakableTile.bonusScoreOnFullBreak > 0)
				{
					accumulatedScore += breakableTile.bonusScoreOnFullBreak;
					score += breakableTile.bonusScoreOnFullBreak;
				}

				//Fly anim to HUD
				string debugName = dcTile.gameObject.name.Replace ("(Clone)", string.Empty);
				if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString()))
				{
					gameScene.UGuiHUD.PlaySwimToHudAnimation (dcTile.transform.position, dcTile.gameObject , false, delegate{
						//done at his point
						gameScene.UGuiHUD.UpdateObjectives();

					});	
				} 
				else
				{
					gameScene.UGuiHUD.UpdateObjectives();
				}
			}


		}

		return true;
	}

	/// <summary>
	/// Collects regardless of the CollectOn flags and without a blocker check.
	/// </summary>
	public bool CollectTileGachaponStyle (GameTile<Transform> pGameTile, ref int accumulatedScore)
	{
		Tile tile = GameScene.GetTileFromObject (pGameTile.UserData);
		DCTile dcTile = tile as DCTile;

		if (dcTile == null || dcTile.Level == 0)
		{
			return false;
		}

		dcTile.Collect ();
		accumulatedScore += dcTile.ScorePerLevel;
		int score = dcTile.ScorePerLevel;

		if (dcTile.Level == 0) 
		{
			gameScene.DCGameStats.TrackTileObjectives (dcTile.ObjectiveIdProperty.ToString(), 1);


			if (dcTile is DCBreakableTile)
			{
				DCBreakableTile breakableTile = dcTile as DCBreakableTile;

				if (breakableTile.bonusScoreOnFullBreak > 0)
				{
					accumulatedScore += breakableTile.bonusScoreOnFullBreak;
					score += breakableTile.bonusScoreOnFullBreak;
				}

				//Fly anim to HUD
				string debugName = dcTile.gameObject.name.Replace ("(Clone)", string.Empty);
				// didAnimateToHud lets this method play the HUD animation at most once per tile;
				// later full breaks of the same tile only refresh objectives.
				if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString()) && !dcTile.didAnimateToHud)
				{
					dcTile.didAnimateToHud = true;
					gameScene.UGuiHUD.PlaySwimToHudAnimation (dcTile.transform.position, dcTile.gameObject , false, delegate{
						//done at his point
						gameScene.UGuiHUD.UpdateObjectives();

					});	
				} 
				else
				{
					gameScene.UGuiHUD.UpdateObjectives();
				}
			}


		}
		else 
		{
			var scorePerLevel = dcTile.ScorePerLevel;
		}

		return true;
	}

	/// <summary>
	/// Match variant, gated by CollectOnCombine and taking the tile directly.
	/// </summary>
	public bool CollectAsObjectiveTileFromMatch (Tile tile, ref int accumulatedScore)
	{
		DCTile dcTile = tile as DCTile;

		if (dcTile == null || dcTile.Level == 0)
			return false;
		if (!dcTile.CollectOnCombine)
			return false;

		dcTile.Collect ();
		accumulatedScore += dcTile.ScorePerLevel;
		int score = dcTile.ScorePerLevel;

		if (dcTile.Level == 0) 
		{
			gameScene.DCGameStats.TrackTileObjectives (dcTile.ObjectiveIdProperty.ToString(), 1);


			if (dcTile is DCBreakableTile)
			{
				DCBreakableTile breakableTile = dcTile as DCBreakableTile;

				if (breakableTile.bonusScoreOnFullBreak > 0)
				{
					accumulatedScore += breakableTile.bonusScoreOnFullBreak;
					score += breakableTile.bonusScoreOnFullBreak;
				}

				//Fly anim to HUD
				string debugName = dcTile.gameObject.name.Replace ("(Clone)", string.Empty);
				if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString()))
				{
					gameScene.UGuiHUD.PlaySwimToHudAnimation (dcTile.transform.position, dcTile.gameObject , false, delegate{
						//done at his point
						gameScene.UGuiHUD.UpdateObjectives();

					});	
				} 
				else
				{
					gameScene.UGuiHUD.UpdateObjectives();
				}
			}


		} 
		else
		{
			var scorePerLevel = dcTile.ScorePerLevel;
		}

		return true;
	}

	/// <summary>
	/// checks to see if the cube color is currently an objective
	/// </summary>
	public bool IsCubeAnObjective (DCCube dcCube)
	{
		// Maps the cube type to its prefab index and checks that entry of the level's cube
		// objectives; a count above zero makes the colour an objective.
		if (gameScene.levelData.collectCubesObjectives [gameScene.GetPrefabIndexOfCubeType (dcCube.Type)] > 0)
		{
			return true;
		}

		return false;
	}

	public static bool IsSameOrSubclass(System.Type potentialBase, System.Type potentialDescendant)
	{
		// IsSubclassOf is false for the type itself, so the equality check admits the base type
		// too.
		return potentialDescendant.IsSubclassOf(potentialBase) || potentialDescendant == potentialBase;
	}


}
