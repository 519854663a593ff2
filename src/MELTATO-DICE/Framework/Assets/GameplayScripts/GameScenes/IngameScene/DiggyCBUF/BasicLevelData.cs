/// <summary>
/// A level as the game scene plays it: the board's layers row by row, the cubes' drop chances, and the objectives.
/// </summary>
public class BasicLevelData
{
	public string[] boardTilesData;
	public string[] boardCubesData;
	public string[] boardCagesData;
	public string[] boardWallsData;

	public int[] cubesDropChance;

	public int scoreObjective;
	public int movesAvailable;
	public int[] collectCubesObjectives;
}
