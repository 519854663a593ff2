public enum CubeStatus {
	Normal,
	BombNone = Normal,
	BombArea,
	BombLineHorizontal,
	BombLineVertical,
	BombCross,
	BombTripleLineClearVertical,
	BombTripleLineClearHorizontal,
	BombDoubleAreaBomb,
	BombColor,
	BombBoardClear,
	BombColorLineBombHorizontal,
	BombColorLineBombVertical,
	BombColorAreaBomb
}
