public static class DCLevel
{
	/// <summary>
	/// The layers of a game tile's objects: the cage over a tile, and the cube.
	/// </summary>
	public enum CubeObjectLayer
	{
		Cage = 0,
		Cube = 1
	}
}
