using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// the player's friends (from the social helper) with their progress and scores (from the server),
/// kept locally so the last known ones show while offline
/// </summary>
public class FriendStore : IFriendStore
{
    private class FriendsProgressRequest : IJsonSerializable
    {
        public string[] friends;

        public string ToJson()
        {
            return JsonWriter.Serialize(this);
        }
    }

    private class FriendsProgressResult
    {
        public FriendProgressResult[] friends;
    }

    private class FriendProgressResult
    {
        public string socialId;
        public int levelId;
        public DateTime lastPlayTime;
        public FriendScoreResult[] scores;
    }

    private class FriendScoreResult
    {
        public int levelId;
        public int score;
    }

    public event Action FriendLevelProgressChanged;
    public event Action FriendLevelScoreChanged;

    private readonly ILocalStorage localStorage;
    private readonly IBackendHandler backendHandler;
    private Action<bool> initCallback;

    private FriendDataList friendDataList;
    private FriendProgressList friendProgressList;
    private FriendScoreList friendScoreList;

    public FriendStore(ILocalStorage localStorage, IBackendHandler backendHandler, Action<bool> initCallback = null)
    {
        this.localStorage = localStorage;
        this.backendHandler = backendHandler;
        this.initCallback = initCallback;

        friendDataList = localStorage.LoadUserData<FriendDataList>();
        friendProgressList = localStorage.LoadUserData<FriendProgressList>();
        friendScoreList = localStorage.LoadUserData<FriendScoreList>();

        loadFriends();
    }

    public FriendData GetFriendDataBySocialId(string socialId)
    {
        return friendDataList.Find(f => f.SocialId == socialId);
    }

    public FriendProgressList GetFriendProgressList()
    {
        return friendProgressList;
    }

    public FriendScoreList GetFriendScoreList()
    {
        return friendScoreList;
    }

    private void loadFriends()
    {
        if (PPLSDK.SocialHelper == null || !PPLSDK.SocialHelper.IsSessionValid)
        {
            invokeInitCallback();
            return;
        }

        PPLSDK.SocialHelper.GetFriends((success, friends) => {
            if (success && friends != null)
            {
                friendDataList = friends;
                localStorage.SaveUserData(friendDataList);
            }
            loadFriendsProgress();
        });
    }

    private void loadFriendsProgress()
    {
        if (backendHandler == null || friendDataList.Count == 0)
        {
            invokeInitCallback();
            return;
        }

        FriendsProgressRequest request = new FriendsProgressRequest();
        request.friends = friendDataList.Select(f => f.SocialId).ToArray();

        string url = string.Format(BackendURL.FriendsProgress, backendHandler.GetUserID());
        backendHandler.MakeBackendRequest(url, result => {
            if (result.Success)
            {
                try
                {
                    applyFriendsProgress(JsonReader.Deserialize<FriendsProgressResult>(result.Body));
                }
                catch (Exception e)
                {
                    Debug.LogError("FriendStore | bad friends progress: " + e.Message);
                }
            }
            invokeInitCallback();
        }, request, IWWW2_HttpMethod.POST);
    }

    private void applyFriendsProgress(FriendsProgressResult result)
    {
        if (result == null || result.friends == null)
        {
            return;
        }

        FriendProgressList progressList = new FriendProgressList();
        foreach (IGrouping<int, FriendProgressResult> level in result.friends.GroupBy(f => f.levelId).OrderBy(g => g.Key))
        {
            FriendProgress progress = new FriendProgress();
            progress.LevelId = level.Key;
            progress.FriendSocialIds = level.Select(f => f.socialId).ToArray();
            progress.LastPlayTimes = level.Select(f => f.lastPlayTime).ToArray();
            progressList.Add(progress);
        }

        FriendScoreList scoreList = new FriendScoreList();
        var scores = result.friends
            .Where(f => f.scores != null)
            .SelectMany(f => f.scores.Select(s => new { f.socialId, s.levelId, s.score }));
        foreach (var level in scores.GroupBy(s => s.levelId).OrderBy(g => g.Key))
        {
            FriendScoreLevel scoreLevel = new FriendScoreLevel();
            scoreLevel.LevelId = level.Key;
            scoreLevel.FriendSocialIds = level.Select(s => s.socialId).ToArray();
            scoreLevel.Scores = level.Select(s => s.score).ToArray();
            scoreList.Add(scoreLevel);
        }

        friendProgressList = progressList;
        friendScoreList = scoreList;
        localStorage.SaveUserData(friendProgressList);
        localStorage.SaveUserData(friendScoreList);

        if (FriendLevelProgressChanged != null)
        {
            FriendLevelProgressChanged();
        }
        if (FriendLevelScoreChanged != null)
        {
            FriendLevelScoreChanged();
        }
    }

    private void invokeInitCallback()
    {
        if (initCallback != null)
        {
            Action<bool> callback = initCallback;
            initCallback = null;
            callback(true);
        }
    }
}
