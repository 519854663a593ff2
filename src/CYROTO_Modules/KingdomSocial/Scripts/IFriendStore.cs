using System;

public interface IFriendStore
{
    event Action FriendLevelProgressChanged;

    event Action FriendLevelScoreChanged;

    FriendData GetFriendDataBySocialId(string socialId);

    FriendProgressList GetFriendProgressList();

    FriendScoreList GetFriendScoreList();
}
