using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targets the tiles of a rectangle, shapeWidth by shapeHeight, centred on the selected tile
/// (on its top left of the centre when a side is even), clipped to the board.
/// A side of WHOLE_BOARD spans the board.
/// </summary>
public abstract class DCGachaponRectangleTargetting : DCGachaponTileTargetting
{
	public const int WHOLE_BOARD = 0;

	protected int shapeWidth;
	protected int shapeHeight;

	public DCGachaponRectangleTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, int pShapeWidth, int pShapeHeight) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
		shapeWidth = pShapeWidth;
		shapeHeight = pShapeHeight;
	}

	protected override void IdentifyTargetsFromSelectedTile (GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>> ();

		int startX = shapeWidth == WHOLE_BOARD ? 0 : (int)selectedTile.X - (shapeWidth - 1) / 2;
		int startY = shapeHeight == WHOLE_BOARD ? 0 : (int)selectedTile.Y - (shapeHeight - 1) / 2;
		int endX = shapeWidth == WHOLE_BOARD ? dcGameScene.BoardWidth : startX + shapeWidth;
		int endY = shapeHeight == WHOLE_BOARD ? dcGameScene.BoardHeight : startY + shapeHeight;

		for (int y = Mathf.Max (startY, 0); y < endY && y < dcGameScene.BoardHeight; y++) {
			for (int x = Mathf.Max (startX, 0); x < endX && x < dcGameScene.BoardWidth; x++) {
				AddTargetIfCorrectCategory (dcGameScene.DCGameBoardProperty [x, y]);
			}
		}
	}
}
