/// <summary>
/// The cube types of the goal cubes, which the pets never target.
/// </summary>
public static class CubeColor
{
	public const int Cosmic = GameConstants.ITEM_CUBE_BOOTS;
	public const int Prismatic = GameConstants.ITEM_CUBE_BUOY;
	public const int Rainbow = GameConstants.ITEM_CUBE_FLIPFLOP;
	public const int Wild = GameConstants.CUBE_KEY;
}
