using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targets single tiles: the selected one, or as many random ones as the pet has targets.
/// </summary>
public class DCGachaponArbitraryTargetting : DCGachaponRectangleTargetting
{
	public DCGachaponArbitraryTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon, 1, 1)
	{
	}

	protected override void FindRandomTargets ()
	{
		// The board's positions as it is now: the pet is made before its level's board is loaded.
		InitializeRandomIndexers ();
		Shuffle (xyValues);
		for (int i = 0; i < xyValues.Count && gachapon.targets.Count < numberOfTargets; i++) {
			AddTargetIfCorrectCategory (dcGameScene.DCGameBoardProperty [(int)xyValues [i].x, (int)xyValues [i].y]);
		}
	}
}
