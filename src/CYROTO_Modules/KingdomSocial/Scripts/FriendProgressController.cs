/*
 * Keeps the friend progress and friend score lists, answers level-range and single-level lookups
 * against them, and builds a list of friends who have not played for a set time. The constructor
 * builds the idle list at once. The two setters only swap the stored lists, so after a progress
 * change GenerateIdleFriendDict must be called again, as FriendProgressHandler does. Each idle
 * entry is an IdleFriend record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FriendProgressController
{
    private FriendProgressList friendProgressList;
    private FriendScoreList friendScoreList;
    /// <summary>
    /// Rebuilt only by GenerateIdleFriendDict. GetIdleFriendList hands out this list object itself,
    /// so callers share it.
    /// </summary>
    private List<IdleFriend> idleFriendList;

    public FriendProgressController(FriendProgressList friendProgressList, FriendScoreList friendScoreList)
    {
        this.friendProgressList = friendProgressList;
        this.friendScoreList = friendScoreList;

        // Both lists are assigned before this call, because the idle scan reads
        // friendProgressList.
        GenerateIdleFriendDict();
    }

    public void SetFriendProgressList(FriendProgressList friendProgressList)
    {
        // This does not refresh idleFriendList; call GenerateIdleFriendDict afterwards when idle
        // data matters.
        this.friendProgressList = friendProgressList;
    }

    public void SetFriendScoreList(FriendScoreList friendScoreList)
    {
        this.friendScoreList = friendScoreList;
    }

    /// <summary>
    /// An entry matches when its LevelId is inside the inclusive range or is listed in gateIds. For
    /// example, 5 to 8 with gateIds {10001} returns levels 5 to 8 plus 10001. With gateIds null,
    /// only the range is used.
    /// </summary>
    public List<FriendProgress> GetFriendProgress(int fromLevelId, int toLevelId, int[] gateIds = null)
    {
        return friendProgressList.FindAll(m => (m.LevelId >= fromLevelId && m.LevelId <= toLevelId) || (gateIds != null && (gateIds.Contains(m.LevelId))));
    }

    public FriendScoreLevel GetFriendScore(int levelId)
    {
        // Gives the first score entry whose LevelId equals levelId.
        return friendScoreList.Find(m => m.LevelId == levelId);
    }

    public List<IdleFriend> GetIdleFriendList()
    {
        return idleFriendList;
    }

    public void GenerateIdleFriendDict()
    {
		// use 30 min for defined IdleFriend in debug mode, it's helpful to QA idle friend on iap_dev
        double days = UnityEngine.Debug.isDebugBuild ? TimeSpan.FromMinutes(30).TotalDays : PPLSDKConfig.inst.DaysFriendIdle;

		List<IdleFriend> socialIdWithLevelId = new List<IdleFriend>();
		// Entries with no social ids are skipped. LastPlayTimes[i] pairs with FriendSocialIds[i]
		// by index.
		System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(friendProgressList, l=>l.FriendSocialIds.Length>0)).ForEach(m=>{
			for (int i = 0; i < m.LastPlayTimes.Length; i++)
			{
				// The play time is converted to UTC so it can be subtracted from DateTime.UtcNow.
				double numberOfDaysDifference = (DateTime.UtcNow - m.LastPlayTimes[i].ToUniversalTime()).TotalDays;

				// A friend is idle when the elapsed days reach the threshold. IdleDays is
				// truncated, so 3.9 days is stored as 3.
				if (numberOfDaysDifference >= days)
				{
					socialIdWithLevelId.Add(new IdleFriend { SocialId = m.FriendSocialIds[i], LevelId = m.LevelId, IdleDays = (int)numberOfDaysDifference });
				}
			}
		});

		// The new list replaces the old one only after the scan finishes; holders of the old
		// reference keep the old contents.
		idleFriendList = socialIdWithLevelId;
    }
}

public class IdleFriend
{
    public string SocialId;
    public int IdleDays;
    public int LevelId;
}
