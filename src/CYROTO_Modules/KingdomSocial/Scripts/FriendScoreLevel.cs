/// <summary>
/// friends' best scores at a level
/// </summary>
public class FriendScoreLevel
{
    public int LevelId;
    public string[] FriendSocialIds = new string[0];
    public int[] Scores = new int[0];
}
