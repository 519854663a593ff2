using System.Collections.Generic;

/// <summary>
/// What the map and the game scene know of a level: its id and name, score targets, moves, cube targets,
/// background and music.
/// </summary>
public class LevelData
{
	public int id;
	public string name;
	public List<int> scoreTarget;
	public int objConfig;
	public List<int> targetNumber;
	public string backgroundName;
	public string bgm;
}
