/*
 * JSON-mapped description of what a tutorial step marks on the board. It holds tile lists for
 * highlights, round masks and throb targets, a flag for merging highlights into one rectangle, and
 * the tile pair a match step expects the player to swap.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("BoardHighlights")]
public class BoardHighlights {
	public GridPosition[]	grids;

	public GridPosition[]	roundMask;

	public GridPosition[]	throbTarget;

	public bool mergeGrids = true;

	public GridPosition	pickedTile;

	public GridPosition	tileToSwap;

	public bool IsPickedTile(int _x, int _y) {
		return (pickedTile.x == _x && pickedTile.y == _y);
	}

	public bool IsTileToSwap(int _x, int _y) {
		return tileToSwap.x == _x && tileToSwap.y == _y;
	}
}
