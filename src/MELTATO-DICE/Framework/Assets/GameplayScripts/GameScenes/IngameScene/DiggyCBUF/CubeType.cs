public enum CubeType
{
	Item = GameConstants.ITEM_CUBE_BOOTS
}
