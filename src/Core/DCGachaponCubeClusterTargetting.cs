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

		List<GameTile<Transform>> cluster = new List<GameTile<Transform>> ();
		List<GameTile<Transform>> openList = new List<GameTile<Transform>> ();
		cluster.Add (selectedTile);
		openList.Add (selectedTile);

		while (openList.Count > 0) {
			GameTile<Transform> current = openList [0];
			openList.RemoveAt (0);

			foreach (GameTile<Transform> adjacent in dcGameScene.DCGameBoardProperty.AdjacentTiles ((int)current.X, (int)current.Y)) {
				Cube cube = GameScene.GetCubeFromGameTile (adjacent);
				if (cube == null || cube.Type != selectedCube.Type || cluster.Contains (adjacent)) {
					continue;
				}
				cluster.Add (adjacent);
				openList.Add (adjacent);
			}
		}

		cluster.ForEach (AddTargetIfCorrectCategory);
	}
}
