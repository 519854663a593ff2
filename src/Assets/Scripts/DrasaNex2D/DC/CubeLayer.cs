namespace TelriDor.Internal
{
	/// <summary>
	/// The layers of a tile's objects, by what stands on them.
	/// </summary>
	public enum CubeLayer
	{
		OBJECTIVE_LAYER = 1
	}
}
