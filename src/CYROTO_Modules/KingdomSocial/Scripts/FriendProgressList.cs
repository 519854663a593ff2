using System.Collections.Generic;

public class FriendProgressList : List<FriendProgress>, IUserData
{
    public void GenerateDefaultData()
    {
        Clear();
    }
}
