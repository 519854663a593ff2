/// <summary>
/// The goals of a level's objectives.
/// </summary>
public class Object_LevelGoalData
{
    /// <summary>
    /// The kinds of tile and obstacle a level's objectives count; the level data names them in its objective goals.
    /// </summary>
    public enum ObjectiveId
    {
        None,
        Sand,
        Rock,
        Coral,
        Shell,
        Net,
        Slime,
        Treasure,
        Litter,
        Fish
    }
}
