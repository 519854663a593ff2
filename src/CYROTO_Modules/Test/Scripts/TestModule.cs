/*
 * Loads a user's gifts from a backend as JSON and keeps them as a TestGiftDataList. Local changes
 * are recorded as transactions. The overrides supply the base module with the endpoint URL, the
 * parsing of the response body, and the merge of new data with old. AddGift changes userData,
 * queues a transaction string, saves locally, and then sends the change to the server, in that
 * order.
 */
using JsonFx.Json;
using System.Collections.Generic;


public class TestModule : AbstractModule<TestGiftDataList>
{
    /// <summary>
    /// Mirrors the response JSON; the field names must match the backend keys for JsonFx to fill
    /// them.
    /// </summary>
    private class getGiftResult
    {
        public getGiftData[] gifts;
        
    }
    private class getGiftData
    {
        /// <summary>
        /// Nullable, so a gift without a level number keeps a null LevelId.
        /// </summary>
        public int? levelNumber;
        public string giftType;
        public int giftAmount;
    }
 
    //Compulsory
    protected override bool isOnline()
    {
    
        return true;
    }
  
    protected override TestGiftDataList convertBackendResultToUserData(string body)
    {
        getGiftResult result = JsonFx.Json.JsonReader.Deserialize<getGiftResult>(body);
        TestGiftDataList resultList = new TestGiftDataList();

       
       // Each entry in gifts becomes one TestGiftData in the result, in the same order.
       foreach(getGiftData giftData in result.gifts)
       {
           TestGiftData giftState = new TestGiftData();
           giftState.GiftType = giftData.giftType;
           giftState.LevelId = giftData.levelNumber;
           giftState.Quantity = giftData.giftAmount;

           resultList.Add(giftState);
       }

        
        return resultList;
    }

    protected override string genereateModuleUrl(string userId, string userItemId)
    {
        // Only userItemId shapes the path: "42" gives "/api/v2/user_items/42/gifts".
        string url = "/api/v2/user_items/" + userItemId + "/gifts";
        return url;
    }


    //Optional
    protected override TestGiftDataList mergeWithOldData(TestGiftDataList newData, TestGiftDataList oldData)
    {
        // The merged newData is the value the method returns.
        newData.MergeWith(oldData);
        return newData;
    }




    #region Set and get boosters/gates


    public void AddGift(string giftType)
    {
        // Looks only for an existing level-1 entry of this type; otherwise a new one is added
        // before the increment.
        TestGiftData newGift = userData.Find(g => g.GiftType == giftType && g.LevelId == 1);
        if (newGift == null)
        {
            newGift = new TestGiftData();
            newGift.LevelId = 1;
            newGift.GiftType = giftType;

            userData.Add(newGift);
        }
        newGift.Quantity++;

        //Add transaction
        string transactionString = "{\"addGifts\":[{\"levelNumber\":" + newGift.LevelId + ", \"giftType\":\"" + giftType + "\"}],\"useGifts\":[]}";
        // The transaction records one added gift at the entry's level and no used gifts.
        addTransaction(transactionString);

        saveLocally();
        sendChangeToServer();

        
    }




    public TestGiftData LoadGift(string giftType)
    {
        // Matches by type only, whatever the level, and returns the first match or null.
        TestGiftData gift = userData.Find(g => g.GiftType == giftType);
        
        return gift;

    }

    /// <summary>
    /// SAMPLE METHOD ONLY
    /// Function that loadremote data and overide local data.
    /// </summary>
    public void LoadGiftFromServer()
    {
        loadRemotely();
    }

    #endregion
}
