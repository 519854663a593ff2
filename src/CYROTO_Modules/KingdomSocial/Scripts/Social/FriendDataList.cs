using System.Collections.Generic;

public class FriendDataList : List<FriendData>, IUserData
{
    public void GenerateDefaultData()
    {
        Clear();
    }
}
