/*
 * Chooses the tiles a gachapon hits as a 2x2 block: the chosen tile plus its neighbours at x+1,
 * y+1 and both. The chosen tile comes either from a random interior position, taken as the first
 * in shuffled order whose tile matches the gachapon's category, or from a world position mapped to
 * the block's corner tile. Block cells that fall off the board or fail the category check are
 * dropped, and the result replaces gachapon.targets. The random path relies on xyValues being
 * filled by InitializeRandomIndexers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
public class DCGachaponTwoByTwoTargetting : DCGachaponTargettingSystem
{
	public DCGachaponTwoByTwoTargetting (int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) :
			base (pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	} 
	
	protected override void FindRandomTargets ()
	{
		// Shuffling randomizes the scan order; if no tile matches the category, gachapon.targets
		// is left as it was.
		Shuffle (xyValues);
		for (int i = 0; i < xyValues.Count; i++) {
			GameTile<Transform> randomTile = dcGameScene.DCGameBoardProperty [(int)xyValues [i].x, (int)xyValues [i].y]; //get a random tile from GameBoard
			bool correctCategory = gachapon.CategoryCheckThisTilePlease (randomTile); //check if the tile has the category that the gachapon spawns
			if (correctCategory) {//if it has the proper category for this gachapon
				IdentifyTargetsFromSelectedTile (randomTile); //set Random targets
				break;
			}
		}
	}
	
	public override void FindTargetsFromBoardWorldPosition (Vector3 boardWorldPos)
	{
		int selectedXCoord = Mathf.RoundToInt (boardWorldPos.x);
		int selectedYCoord = -Mathf.RoundToInt (boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);

		// Tiles are centred on whole numbers, so this is the point's position across its tile. For
		// example, x 3.2 gives 0.7 (right half, block starts at column 3), while x 2.8 rounds to 3
		// but gives 0.3 (left half, block starts at column 2).
		float decimalPartX = Mathf.Abs ((boardWorldPos.x + 0.5f) % 1f);
		float decimalPartY = Mathf.Abs ((boardWorldPos.y + 0.05f) % 1f);
		
		// Fractions just past a whole number are treated as the upper half, so those points keep
		// their row instead of shifting up by one.
		if (decimalPartY < 0.03f)
			decimalPartY = 0.51f;
		Debug.Log (decimalPartX + ", " + decimalPartY);
		
		if (decimalPartX < 0.5f && decimalPartY >= 0.5f) {
			// Each branch moves the corner left or up by one when the point lies in that half, so
			// the point falls inside the 2x2 block; clamping turns, for example, -1 at the left
			// edge into 0, which keeps the board indexer in range.
			selectedXCoord = Mathf.Clamp (selectedXCoord - 1, 0, dcGameScene.BoardWidth - 1);
			selectedYCoord = Mathf.Clamp (selectedYCoord, 0, dcGameScene.BoardHeight - 1);
		} else if (decimalPartX >= 0.5f && decimalPartY >= 0.5f) {
			selectedXCoord = Mathf.Clamp (selectedXCoord, 0, dcGameScene.BoardWidth - 1);
			selectedYCoord = Mathf.Clamp (selectedYCoord, 0, dcGameScene.BoardHeight - 1);
		} else if (decimalPartX < 0.5f && decimalPartY < 0.5f) {
			selectedXCoord = Mathf.Clamp (selectedXCoord - 1, 0, dcGameScene.BoardWidth - 1);
			selectedYCoord = Mathf.Clamp (selectedYCoord - 1, 0, dcGameScene.BoardHeight - 1);
		} else if (decimalPartX >= 0.5f && decimalPartY < 0.5f) {
			selectedXCoord = Mathf.Clamp (selectedXCoord, 0, dcGameScene.BoardWidth - 1);
			selectedYCoord = Mathf.Clamp (selectedYCoord - 1, 0, dcGameScene.BoardHeight - 1);
		}
		
		GameTile<Transform> thisRandomTile = DiggyCubesGameScene.Instance.DCGameBoardProperty [selectedXCoord, selectedYCoord]; 
		// Passes the corner tile to whichever targeting system the gachapon currently holds, not
		// necessarily this one.
		gachapon.TargetSystem.FindTargetsFromSelectedTile (thisRandomTile);
	}
	
	protected override void IdentifyTargetsFromSelectedTile (GameTile<Transform> selectedTile)
	{
		// A fresh list, so the result holds at most four tiles, and fewer at board edges or where
		// tiles fail the category check.
		gachapon.targets = new List<GameTile<UnityEngine.Transform>> ();
		// create a list of the four tiles around the selected tile, including the selected tile itself
		List<Vector2> tilePositions = new List<Vector2> ();
		tilePositions.Add (new Vector2 (selectedTile.X, selectedTile.Y));
		tilePositions.Add (new Vector2 (selectedTile.X + 1, selectedTile.Y));
		tilePositions.Add (new Vector2 (selectedTile.X, selectedTile.Y + 1));
		tilePositions.Add (new Vector2 (selectedTile.X + 1, selectedTile.Y + 1));

		
		// add all valid tiles to a target list
		for (int i = 0; i < tilePositions.Count; i++) {
			if (tilePositions [i].y < 0 || tilePositions [i].y >= dcGameScene.BoardHeight || tilePositions [i].x < 0 || tilePositions [i].x >= dcGameScene.BoardWidth) { //make sure it's not outside the map
				continue;
			}

			GameTile<Transform> tile = dcGameScene.DCGameBoardProperty [(int)tilePositions [i].x, (int)tilePositions [i].y];
			bool correctCategory = gachapon.CategoryCheckThisTilePlease (tile);

			if (correctCategory) {
				gachapon.targets.Add (tile); 
			}
		}
	}
	
	/// <summary>
	/// Candidates skip the outermost row and column on each side, so a +1 neighbour of any
	/// candidate is still on the board. For example, a 7x9 board gives x 1 to 5 and y 1 to 7, which
	/// is 35 positions. A board narrower or shorter than 3 gives none.
	/// </summary>
	protected override void InitializeRandomIndexers ()
	{
		xValues = new List<int> (); 
		yValues = new List<int> ();
		xyValues = new List<Vector2> ();
		
		for (int x = 1; x < dcGameScene.BoardWidth-1; x++) {
			xValues.Add (x);
		}
		
		for (int y = 1; y < dcGameScene.BoardHeight-1; y++) {
			yValues.Add (y);
		}
		
		for (int x = 1; x < dcGameScene.BoardWidth-1; x++) {
			for (int y = 1; y < dcGameScene.BoardHeight-1; y++) {
				xyValues.Add (new Vector2 (x, y));
			}
		}
	}
}
