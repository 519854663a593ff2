public enum GachaponTargetCategory
{
	Cube,
	Bombs,
	BreakableTile,
	Obstacles
}
