using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// SAMPLE: Test Module's Gift Data List
/// Data list must implement IUserData
/// </summary>
public class TestGiftDataList : List<TestGiftData>, IUserData 
{ 
 
   

    /// <summary>
    /// Generate and replace default dataList
    /// </summary>
    public void GenerateDefaultData()
    {
        // The default data is an empty list.
        Clear();
      
    }

    /// <summary>
    /// Function used merge new data with old data
    /// </summary>
    /// <param name="old"></param>
    public void MergeWith(TestGiftDataList old)
    {
        foreach (TestGiftData oldGift in old)
        {
            TestGiftData gift = oldGift;
            // Matches on type and level, and two null LevelIds match each other. Quantities add
            // up, so 2 and 3 give 5. Otherwise the old object itself is added, not a copy.
            TestGiftData currentGift = this.Find(r => r.GiftType == gift.GiftType && r.LevelId == gift.LevelId);
            if (currentGift != null)
            {
                currentGift.Quantity += gift.Quantity;
            }
            else
            {
                this.Add(gift);
            }
        }
        
    }


  


}
