using System;

/// <summary>
/// friends who are at a level, with the time each last played
/// </summary>
public class FriendProgress
{
    public int LevelId;
    public string[] FriendSocialIds = new string[0];
    public DateTime[] LastPlayTimes = new DateTime[0];
}
