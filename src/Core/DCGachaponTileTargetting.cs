using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targetting from one picked tile: a random pick takes the first tile, in random order, of a category the pet targets.
/// </summary>
public abstract class DCGachaponTileTargetting : DCGachaponTargettingSystem
{
	public DCGachaponTileTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	}

	protected override void FindRandomTargets ()
	{
		// The board's positions as it is now: the pet is made before its level's board is loaded.
		InitializeRandomIndexers ();
		Shuffle (xyValues);
		for (int i = 0; i < xyValues.Count; i++) {
			GameTile<Transform> randomTile = dcGameScene.DCGameBoardProperty [(int)xyValues [i].x, (int)xyValues [i].y];
			if (gachapon.CategoryCheckThisTilePlease (randomTile)) {
				IdentifyTargetsFromSelectedTile (randomTile);
				break;
			}
		}
	}

	protected void AddTargetIfCorrectCategory (GameTile<Transform> tile)
	{
		if (tile != null && gachapon.CategoryCheckThisTilePlease (tile)) {
			gachapon.targets.Add (tile);
		}
	}
}
