using System.Collections.Generic;

public class FriendScoreList : List<FriendScoreLevel>, IUserData
{
    public void GenerateDefaultData()
    {
        Clear();
    }
}
