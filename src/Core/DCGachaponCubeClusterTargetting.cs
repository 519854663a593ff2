using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targets the cluster of the selected cube: the connected cubes of its type.
/// </summary>
public class DCGachaponCubeClusterTargetting : DCGachaponTileTargetting
{
	public DCGachaponCubeClusterTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	}

	protected override void IdentifyTargetsFromSelectedTile (GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>> ();

		Cube selectedCube = GameScene.GetCubeFromGameTile (selectedTile);
		if (selectedCube == null) {
			AddTargetIfCorrectCategory (selectedTile);
			return;
		}

		List<GameTile<Transform>> cluster = dcGameScene.DCGameBoardProperty.Cluster (selectedTile, selectedCube.Type, null,
			tile => GameScene.GetCubeFromGameTile (tile) != null ? GameScene.GetCubeFromGameTile (tile).Type : -1, tile => true);
		cluster.ForEach (AddTargetIfCorrectCategory);
	}
}
