using System;
using System.Collections.Generic;

public interface ISocialHelper
{
    void Init(Action callback);

    bool IsSessionValid { get; }

    void Login(Action<bool, string> callBack, string[] extraPermissions = null);

    void Logout();

    string SocialUserId { get; }

    string AccessToken { get; }

    void GetFriends(Action<bool, FriendDataList> callback);

    void LogEvent(string eventName, Dictionary<string, object> parameters = null, float sum = 0);

    void SendItem(string message, string itemId, string[] to, Action<bool, string, string[]> callback, string title = "");

    void AskItem(string message, string itemId, Action<bool, string, string[]> callback, string title = "");

    void Invite(string message, string[] to, Action<bool, string, string[]> callback, string title = "");

    void DeleteRequest(string requestId);

    void PostActivityFeed(string actionString, Dictionary<string, string> parameters);
}
