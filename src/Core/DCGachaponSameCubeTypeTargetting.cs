using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targets every cube on the board of the selected cube's type.
/// </summary>
public class DCGachaponSameCubeTypeTargetting : DCGachaponTileTargetting
{
	public DCGachaponSameCubeTypeTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	}

	protected override void IdentifyTargetsFromSelectedTile (GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>> ();

		Cube selectedCube = GameScene.GetCubeFromGameTile (selectedTile);
		if (selectedCube == null) {
			return;
		}

		foreach (GameTile<Transform> tile in dcGameScene.DCGameBoardProperty.AllTilesByRow ()) {
			Cube cube = GameScene.GetCubeFromGameTile (tile);
			if (cube != null && cube.Type == selectedCube.Type) {
				AddTargetIfCorrectCategory (tile);
			}
		}
	}
}
