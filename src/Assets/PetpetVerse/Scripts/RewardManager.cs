/*
 * Tracks which rewards the player has redeemed, decides whether a reward can be redeemed again,
 * pays out gold, and queues each redemption as a JSON transaction for the backend. The constructor
 * loads the reward configuration from a JSON file and restores the redeemed list and pending
 * transactions from local storage. It then asks the server for its redeemed list and merges that
 * in when the response arrives. Each redemption updates the redeemed list, adds a pending
 * transaction, saves, and calls SendPendingRewardTrasection, which moves the pending list into a
 * sending slot so only one batch is in flight. A failed send puts that batch back into the pending
 * list.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RewardManager
{
    ILocalStorage localStorageHandler;
    IBackendHandler backendHandler;
    /// <summary>
    /// Set by Init and cleared after its first call, so it reports at most one result for each
    /// Init.
    /// </summary>
    Action<bool> initCallback;
    RedeemedRewardList redeemedRewardList;
    /// <summary>
    /// Transactions waiting to be sent. loadLocally replaces this list with the stored one, and a
    /// send swaps it into sendingRewardTransactionList.
    /// </summary>
    RewardTransactionList pendingRewardTransactionList = new RewardTransactionList();
    /// <summary>
    /// The batch currently posted to the backend, or null when no request is in flight;
    /// SendPendingRewardTrasection checks this before it starts another request.
    /// </summary>
    RewardTransactionList sendingRewardTransactionList;
    RewardDetailList rewardDetailList;
    GoldStore goldStore;

    /// <summary>
    /// One queued transaction. level is nullable so that a redemption with no level leaves it null.
    /// </summary>
    class rewardTransaction
    {
        public string eventId;
        public int? level;
        public DateTime redeemedAt;
    }

    class rewardResultList
    {
        public rewardResult[] rewards;
    }

    /// <summary>
    /// One entry of the server's redeemed list. A level of 0 is read as no level.
    /// </summary>
    class rewardResult
    {
        public string eventId = string.Empty;
        public int level;
        public DateTime redeemedAt = DateTime.Now;
    }

    public RewardManager(ILocalStorage localStorage, IBackendHandler backendHandler, GoldStore goldStore)
    {
        this.localStorageHandler = localStorage;
        this.backendHandler = backendHandler;
        this.goldStore = goldStore;

        // If the file gives null, an empty list is used, and every reward then reads as
        // unavailable.
        this.rewardDetailList = FileManager.LoadJson<RewardDetailList>("RewardDetailList");
        if (this.rewardDetailList == null)
        {
            this.rewardDetailList = new RewardDetailList();
        }
        // loadLocally must run first: the server response is merged into this.redeemedRewardList,
        // which loadLocally replaces.
        loadLocally();
        loadRedeemedRewardList();
    }

    public void Init(Action<bool> initCallback, ILocalStorage previousLocalStorage = null)
    {
        this.initCallback = initCallback;
        if (previousLocalStorage != null)
        {
            // The other store's transactions are merged before sending, so they go out in the same
            // batch.
            this.mergeOldRewardTransaction(previousLocalStorage);
        }

        // This call also finishes Init. The callback fires at once when there is no backend,
        // nothing to send, or a send already in flight; otherwise sendingCallback fires it.
        SendPendingRewardTrasection();
    }

    public bool IsRewardAvailable(string rewardId, int levelId = 0)
    {
        // A reward with no configuration entry is never available.
        BaseRewardDetail rewardConfig = this.rewardDetailList.ContentList.FirstOrDefault((BaseRewardDetail m) => { return m.RewardId == rewardId; });
        if (rewardConfig == null)
        {
            return false;
        }

        RedeemedReward redeemedReward = this.redeemedRewardList.FirstOrDefault((RedeemedReward r) => { return r.RewardId == rewardId; });
        // A reward that was never redeemed is available, whatever its type or level.
        if (redeemedReward == null)
        {
            return true;
        }

        if (rewardConfig is GachaponRewardDetail)
        {
            GachaponRewardDetail gachaponConfig = (GachaponRewardDetail)rewardConfig;
            // A reusable gachapon is blocked while a transaction for it is still queued or in
            // flight; each stored JSON entry is parsed to check this.
            if (gachaponConfig.IsReusable == true)
            {
                string rewardTransaction = pendingRewardTransactionList.Find((string r) => { return isTransactionFor(r, rewardId); });
                if (!string.IsNullOrEmpty(rewardTransaction))
                {
                    return false;
                }

                if (sendingRewardTransactionList != null)
                {
                    string rewardTransaction2 = sendingRewardTransactionList.Find((string r) => { return isTransactionFor(r, rewardId); });
                    if (!string.IsNullOrEmpty(rewardTransaction2))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                // redeemedReward already exists at this point, so a non-reusable gachapon stays
                // unavailable once redeemed.
                RedeemedReward redeemedReward2 = this.redeemedRewardList.Find((RedeemedReward r) => { return r.RewardId == rewardId; });
                if (redeemedReward2 == null)
                {
                    return true;
                }
                return false;
            }

        }
        else if (rewardConfig is AllLevelRewardDetail)
        {
            //gate node a.k.a milestone
            AllLevelRewardDetail allLevelRewardConfig = rewardConfig as AllLevelRewardDetail;
            // A level reward needs a real level; 0 means no level and is rejected.
            if (levelId == 0)
            {
                return false;
            }
            // Gate-node rewards apply only on gate levels, and other level rewards only on
            // non-gate levels.
            if (allLevelRewardConfig.IsGateNode)
            {
                if (!UserProgress.IsGateLevel(levelId))
                {
                    return false;
                }
            }
            else
            {
                if (UserProgress.IsGateLevel(levelId))
                {
                    return false;
                }
            }

            // Each level can claim the reward once.
            if (redeemedReward.LevelIdList.Contains(levelId))
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        else if (rewardConfig is ReuseRewardDetail)
        {
            ReuseRewardDetail reuseReward = rewardConfig as ReuseRewardDetail;
            // The reward is available again once the cooldown has passed since the last
            // redemption. For example, redeemed at 10:00 with a 24-hour cooldown, it becomes
            // available after 10:00 the next day.
            if (redeemedReward.LastRedeemedTime.AddHours(reuseReward.CoolDownInHours) < DateTime.Now)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        return false;
    }

    /// <summary>
    /// Collects the gachapon reward of each redeemed entry whose configuration is a gachapon, in
    /// redeemed-list order. Entries with no configuration, or with another reward type, are
    /// skipped.
    /// </summary>
    public string[] GetGachaponRewardsFromRedeemedRewards()
    {
        List<string> gachapons = new List<string>();
        for (int i = 0; i < redeemedRewardList.Count; i++)
        {
            RedeemedReward reward = redeemedRewardList[i];

            BaseRewardDetail rewardConfig = null;
            for (int j = 0; j < this.rewardDetailList.ContentList.Count; j++)
            {
                if (this.rewardDetailList.ContentList[j].RewardId == reward.RewardId)
                {
                    rewardConfig = this.rewardDetailList.ContentList[j];
                    break;
                }
            }

            GachaponRewardDetail gachaponConfig = rewardConfig as GachaponRewardDetail;
            if (gachaponConfig != null)
            {
                gachapons.Add(gachaponConfig.GachaponReward);
            }
        }
        return gachapons.ToArray();
    }

    /// <summary>
    /// Returns the gachapon reward name, or an empty string when the reward is not available.
    /// </summary>
    public string RedeemGachaponReward(string rewardId, int levelId = 0)
    {
        if (!this.IsRewardAvailable(rewardId, levelId))
        {
            return string.Empty;
        }

        BaseRewardDetail rewardConfig = this.rewardDetailList.ContentList.First((BaseRewardDetail m) => { return m.RewardId == rewardId; });
        // A configuration that is not a GachaponRewardDetail throws InvalidCastException here.
        GachaponRewardDetail gachaponConfig = (GachaponRewardDetail)rewardConfig;
        RedeemedReward redeemedReward = this.redeemedRewardList.FirstOrDefault((RedeemedReward r) => { return r.RewardId == rewardId; });
        if (redeemedReward == null)
        {
            redeemedReward = new RedeemedReward()
            {
                RewardId = rewardId,
                LastRedeemedTime = DateTime.Now
            };
            // LevelIdList is created only for a nonzero level.
            if (levelId != 0)
            {
                redeemedReward.LevelIdList = new List<int>() { levelId };
            }

            this.redeemedRewardList.Add(redeemedReward);
        }
        else
        {
            redeemedReward.LastRedeemedTime = DateTime.Now;

            if (levelId != 0)
            {
                redeemedReward.LevelIdList.Add(levelId);
            }
        }

        // Saving comes after the transaction is queued and before sending, so the new transaction
        // is already in storage if the request fails.
        goldStore.GiveGold(gachaponConfig.GoldAmount);
        createRewardTransaction(redeemedReward.RewardId, levelId, DateTime.Now);

        saveLocally();
        // The gachapon goes into the local inventory before the transaction reaches the server.
        PPLSDK.GachaponManagerInstance.AddGachaponToLocalPlayerInventory(gachaponConfig.GachaponReward, 1, 5, "common");
        SendPendingRewardTrasection();

        return gachaponConfig.GachaponReward;
    }

    /// <summary>
    /// Follows the same flow as RedeemGachaponReward but has no inventory step. Returns the gold
    /// granted, or 0 when the reward is unavailable.
    /// </summary>
    public int RedeemReward(string rewardId, int levelId = 0)
    {
        if (!this.IsRewardAvailable(rewardId, levelId))
        {
            return 0;
        }
        BaseRewardDetail rewardConfig = this.rewardDetailList.ContentList.First((BaseRewardDetail m) => { return m.RewardId == rewardId; });
        RedeemedReward redeemedReward = this.redeemedRewardList.FirstOrDefault((RedeemedReward r) => { return r.RewardId == rewardId; });
        if (redeemedReward == null)
        {
            redeemedReward = new RedeemedReward()
            {
                RewardId = rewardId,
                LastRedeemedTime = DateTime.Now
            };

            if (levelId != 0)
            {
                redeemedReward.LevelIdList = new List<int>() { levelId };
            }

            this.redeemedRewardList.Add(redeemedReward);
        }
        else
        {
            redeemedReward.LastRedeemedTime = DateTime.Now;

            if (levelId != 0)
            {
                redeemedReward.LevelIdList.Add(levelId);
            }
        }

        goldStore.GiveGold(rewardConfig.GoldAmount);
        createRewardTransaction(redeemedReward.RewardId, levelId, DateTime.Now);

        saveLocally();
        SendPendingRewardTrasection();

        return rewardConfig.GoldAmount;
    }

    /// <summary>
    /// Starts at most one backend request at a time. Redemptions made while it is in flight collect
    /// in the new pending list, and sendingCallback sends them afterwards.
    /// </summary>
    public void SendPendingRewardTrasection()
    {
        if (backendHandler == null)
        {
            invokeInitCallback(true);
            return;
        }

        // When a batch is already sending or nothing is pending, any waiting init callback is told
        // success and no request is made.
        if (sendingRewardTransactionList != null || pendingRewardTransactionList.Count == 0)
        {
            invokeInitCallback(true);
            return;
        }

        // The batch is handed to the request, and a new empty list takes later redemptions.
        sendingRewardTransactionList = pendingRewardTransactionList;
        pendingRewardTransactionList = new RewardTransactionList();

        string user = backendHandler.GetUserItemID();
        string requestURL = string.Format(BackendURL.RedeemRewards, user);
        Debug.Log("Reward transaction: " + requestURL);
        backendHandler.MakeBackendRequest(requestURL, sendingCallback, sendingRewardTransactionList, IWWW2_HttpMethod.POST);
    }

    /// <summary>
    /// On success the batch is dropped, and any transactions queued meanwhile are sent next; this
    /// repeats until the pending list is empty.
    /// </summary>
    void sendingCallback(BackendResult result)
    {
        if (result.Success)
        {
            sendingRewardTransactionList = null;
            if (pendingRewardTransactionList.Count > 0)
            {
                SendPendingRewardTrasection();
            }
            else
            {
                invokeInitCallback(true);
                saveLocally();
            }
        }
        else
        {
            // On failure the batch is appended after the newer pending entries, so the next send
            // retries it.
            pendingRewardTransactionList.AddRange(sendingRewardTransactionList);
            sendingRewardTransactionList = null;

            invokeInitCallback(false);
            saveLocally();
        }
    }

    /// <summary>
    /// The callback is cleared after it is called, so later sends started by redemptions do not
    /// report to it again.
    /// </summary>
    void invokeInitCallback(bool result)
    {
        if (initCallback != null)
        {
            initCallback(result);
        }
        initCallback = null;
    }

    /// <summary>
    /// Parses a stored transaction and compares its eventId with rewardId; an entry that parses to
    /// null never matches.
    /// </summary>
    private static bool isTransactionFor(string transactionJson, string rewardId)
    {
        RewardManager.rewardTransaction rt = JsonReader.Deserialize<RewardManager.rewardTransaction>(transactionJson);
        return rt != null && rt.eventId == rewardId;
    }

    /// <summary>
    /// For example, RedeemReward("gift", 3) queues JSON with eventId "gift", level 3 and the
    /// redemption time. A levelId of 0 leaves level null.
    /// </summary>
    void createRewardTransaction(string rewardId, int levelId, DateTime redeemedAt)
    {
        rewardTransaction rt = new rewardTransaction();
        rt.eventId = rewardId;
        if (levelId != 0)
        {
            rt.level = levelId;
        }
        rt.redeemedAt = redeemedAt;

        string rewardTransactionJson = JsonWriter.Serialize(rt);
        pendingRewardTransactionList.Add(rewardTransactionJson);
    }

    /// <summary>
    /// Fetches the server's redeemed list asynchronously; if the request fails, the local list is
    /// left unchanged.
    /// </summary>
    void loadRedeemedRewardList()
    {
        if (backendHandler == null)
        {
            return;
        }

        string getURL = string.Format(BackendURL.Rewards, backendHandler.GetUserItemID());

        backendHandler.MakeBackendRequest(getURL, (result) =>
        {
            if (result.Success)
            {
                rewardResultList remoteRewardList = JsonReader.Deserialize<rewardResultList>(result.Body);

                mergeredeemedRewardList(this.redeemedRewardList, remoteRewardList);
                saveLocally();
            }
        });
    }

    /// <summary>
    /// Merges server entries by eventId. A known reward takes the server's redemption time and
    /// gains its level if that level is new; an unknown reward is added. Local entries that the
    /// server lacks are kept.
    /// </summary>
    void mergeredeemedRewardList(RedeemedRewardList localRedeemedRewardList, rewardResultList remoteRedeemedRewardList)
    {
        foreach (rewardResult remoteReward in remoteRedeemedRewardList.rewards)
        {
            RedeemedReward localRedeemedReward = localRedeemedRewardList.Find((RedeemedReward r) => { return r.RewardId == remoteReward.eventId; });
            if (localRedeemedReward != null)
            {
                localRedeemedReward.LastRedeemedTime = remoteReward.redeemedAt;
                if (remoteReward.level != 0 && !localRedeemedReward.LevelIdList.Contains(remoteReward.level))
                {
                    localRedeemedReward.LevelIdList.Add(remoteReward.level);
                }
            }
            else
            {
                RedeemedReward redeemedReward = new RedeemedReward()
                {
                    RewardId = remoteReward.eventId,
                    LastRedeemedTime = remoteReward.redeemedAt
                };
                if (remoteReward.level != 0)
                {
                    redeemedReward.LevelIdList.Add(remoteReward.level);
                }
                localRedeemedRewardList.Add(redeemedReward);
            }
        }
    }

    void loadLocally()
    {
        redeemedRewardList = localStorageHandler.LoadUserData<RedeemedRewardList>();
        pendingRewardTransactionList = localStorageHandler.LoadUserData<RewardTransactionList>();
    }

    /// <summary>
    /// Only the pending list is written. A batch in flight lives in sendingRewardTransactionList
    /// and is written again only if it fails and is put back.
    /// </summary>
    void saveLocally()
    {
        localStorageHandler.SaveUserData(redeemedRewardList);
        localStorageHandler.SaveUserData(pendingRewardTransactionList);
    }

    /// <summary>
    /// Moves another store's pending transactions and redeemed rewards into this player's data,
    /// then resets and saves that store so the same entries are not merged twice.
    /// </summary>
    void mergeOldRewardTransaction(ILocalStorage persistentStoreForPreviousPlayer)
    {
        RewardTransactionList oldPendingRewardTransactionList = persistentStoreForPreviousPlayer.LoadUserData<RewardTransactionList>();
        if (oldPendingRewardTransactionList != null)
        {
            pendingRewardTransactionList.MergeWith(oldPendingRewardTransactionList);
            oldPendingRewardTransactionList.GenerateDefaultData();
            persistentStoreForPreviousPlayer.SaveUserData(oldPendingRewardTransactionList);
        }

        RedeemedRewardList oldRedeemedRewardList = persistentStoreForPreviousPlayer.LoadUserData<RedeemedRewardList>();
        if (oldRedeemedRewardList != null)
        {
            redeemedRewardList.MergeWith(oldRedeemedRewardList);
            oldRedeemedRewardList.GenerateDefaultData();
            persistentStoreForPreviousPlayer.SaveUserData(oldRedeemedRewardList);
        }

        saveLocally();
    }

}
