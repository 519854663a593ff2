/*
 * JSON-mapped integer x, y board cell used throughout the tutorial data.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("GridPosition")]
public class GridPosition {
	public int x;

	public int y;
}
