/*
 * Posts social activity-feed stories through PPLSDK for game events such as sharing a heart,
 * getting a pet, finishing a level or passing a friend. Each method that posts checks login first.
 * It then builds one object URL under baseUrl with query parameters and passes it with a story key
 * to SocialHelper.PostActivityFeed. A single lazily created instance, holding no state, is shared
 * through GetInstance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCActivityFeedHelper
{
    private static DCActivityFeedHelper SINGLE_INSTANCE = null;

    public static DCActivityFeedHelper GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            // Created on the first request and reused afterwards.
            SINGLE_INSTANCE = new DCActivityFeedHelper();
        }
        return SINGLE_INSTANCE;
    }

    /// <summary>
    /// Recomputed on every access, so it follows any change to PPLSDK.HostName.
    /// </summary>
    static string baseUrl
    {
        get
        {
            return PPLSDK.HostName + "/open_graph/stories/bubblecubes/";
        }
    }

    public void ShareHeart()
    {
        // When logged out, nothing is posted and only a log line is written.
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        string playerName = PPLSDK.SocialName;
        // postKey selects the story, and the dictionary maps the object name to the URL that
        // describes it.
        string postKey = "bubblecubes:share";

        Dictionary<string, string> objectDict = new Dictionary<string, string>();
        objectDict.Add("heart", baseUrl + "share_a_heart?PlayerName=" + playerName);

        PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
    }

    public void GachaObtained()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        string playerName = PPLSDK.SocialName;
        string postKey = "bubblecubes:obtained";

        Dictionary<string, string> objectDict = new Dictionary<string, string>();
        objectDict.Add("new_pet", baseUrl + "obtain_new_pet?PlayerName=" + playerName);

        PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
    }

    public void FeaturedGachaObtained()
    {

    }

    public void LevelCompleted(int levelNumber, int starsCount)
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        string playerName = PPLSDK.SocialName;
        string postKey = "bubblecubes:complete";

        Dictionary<string, string> objectDict = new Dictionary<string, string>();
        // Example: level 12 with 3 stars gives baseUrl +
        // "level_complete?PlayerName=<name>&LevelNumber=12&StarNumbers=3".
        objectDict.Add("level", baseUrl + "level_complete?PlayerName=" + playerName + "&LevelNumber=" + levelNumber + "&StarNumbers=" + starsCount);

        PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
    }

    public void GachaLevelUp()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        string playerName = PPLSDK.SocialName;
        string postKey = "bubblecubes:upgrade";

        Dictionary<string, string> objectDict = new Dictionary<string, string>();
        objectDict.Add("pet", baseUrl + "level_up_gacha?PlayerName=" + playerName);

        PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
    }

    public void GachaFirstTimeUse()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        // Posts only when PersistentStorage.SetStringIfNotExist returns true for the
        // FEED_GachaFirstTimeUse key. The stored value is empty, so only the key's presence
        // matters to this check.
        if (PersistentStorage.SetStringIfNotExist("FEED_GachaFirstTimeUse", string.Empty))
        {
            string playerName = PPLSDK.SocialName;
            string postKey = "bubblecubes:worked_with";

            Dictionary<string, string> objectDict = new Dictionary<string, string>();
            objectDict.Add("new_pet", baseUrl + "use_gacha_for_the_1st_time?PlayerName=" + playerName);

            PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
        }
    }

    public void UnlockWorld()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        string playerName = PPLSDK.SocialName;
        string postKey = "bubblecubes:unlock";

        Dictionary<string, string> objectDict = new Dictionary<string, string>();
        objectDict.Add("new_world", baseUrl + "unlock_world?PlayerName=" + playerName);

        PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
    }

    public void JoinParty()
    {

    }

    public void GotAheadOf(FriendData friendData, int level)
    {

    }

    public void Surpass(FriendData friendData, int level)
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("DCActivityFeedHelper: You are not logged in!");
            return;
        }

        string playerName = PPLSDK.SocialName;
        string friendName = friendData.Name;
        // friendData must be non-null. Its Name and SocialId go straight into the query string,
        // which uses lower-case parameter names unlike the other URLs here.
        string levelNo = "" + level;
        string friendFbId = friendData.SocialId;
        string postKey = "bubblecubes:get_ahead_of";

        Dictionary<string, string> objectDict = new Dictionary<string, string>();
        // Example: passing a friend at level 40 gives
        // ...surpass_a_profile?playerName=<name>&friendName=<friend>&levelNo=40&friendFbId=<id>,
        // posted under the get_ahead_of story key.
        objectDict.Add("profile", baseUrl + "surpass_a_profile?playerName=" + playerName + "&friendName=" + friendName + "&levelNo=" + levelNo + "&friendFbId=" + friendFbId);

        PPLSDK.SocialHelper.PostActivityFeed(postKey, objectDict);
    }
}
