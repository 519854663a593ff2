/*
 * Singleton that sorts gachapon ids into rarity pools and answers purchase questions. Its
 * constructor reads every id from DCGachaponDataManager: Common and Rare go into the normal pool,
 * Rare and Super into the super pool, so Rare ids sit in both. The draw methods hand a rarity pair
 * and a callback to the SDK's gachapon manager. The check methods compare the player's inventory
 * and levels with each pool's max levels.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

public class DCGachaponTransactionHelper
{
    #region FIELDS
    private static DCGachaponTransactionHelper _INSTANCE;

    private List<string> possibleNormalGachapon;
    private List<string> possibleSuperGachapon;
    #endregion


    #region METHODS

    private DCGachaponTransactionHelper()
    {
        possibleNormalGachapon = new List<string>();
        possibleSuperGachapon = new List<string>();

        List<string> keys = new List<string>( DCGachaponDataManager.GetInstance().GetGachaponIds() );

        for (int i = 0; i < keys.Count; i++)
        {
            DCGachaponData data = DCGachaponDataManager.GetInstance().GetGachaponData(keys[i]);

            if (data.rarity == GachaponRarity.Common || data.rarity == GachaponRarity.Rare )
            {
                this.possibleNormalGachapon.Add(keys[i]);
            }

            if( data.rarity == GachaponRarity.Rare || data.rarity == GachaponRarity.Super )
            {
                this.possibleSuperGachapon.Add( keys[i] );
            }
        }
    }
    public static DCGachaponTransactionHelper GetInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new DCGachaponTransactionHelper();
        }
        
        return _INSTANCE;
    }

    public bool DrawSuperGachapon(GachaponManager.DrawGachaponCallback pCallback)
    {
        // Passes the rarity names rare and super with the callback and returns the manager's
        // result unchanged.
        return PPLSDK.GachaponManagerInstance.DrawRandomGachapon(new string[2] { "rare", "super" }, pCallback);
    }

    public bool DrawCommonGachapon(GachaponManager.DrawGachaponCallback pCallback)
    {
        return PPLSDK.GachaponManagerInstance.DrawRandomGachapon(new string[2] { "common", "rare" }, pCallback);
    }

	public bool DoesPlayerHaveAllGachaponAndMaxedThem()
	{
		List<string> keys = new List<string>( DCGachaponDataManager.GetInstance().GetGachaponIds() );
		
		for (int i = 0; i < keys.Count; i++)
		{
			DCGachaponData data = DCGachaponDataManager.GetInstance().GetGachaponData(keys[i]);

			int playerGachaponLevel = PlayerProfile.GetInstance().GetGachaponLevel(keys[i]);
			
			// Stops at the first id below its max level; with no ids at all the method returns
			// true.
			if (playerGachaponLevel < data.maxLevel)
			{
				return false;
			}
		}

		return true;
	}

    /// <summary>
    /// Checks if there are super gachapon that players do not yet have or still not max.
    /// </summary>
    /// <returns><c>true</c>, if players still dont have clone gachapon, <c>false</c> otherwise.</returns>
    public bool CanStillPurchaseSuperGachapon()
    {
        string[] arrPubs = PlayerProfile.GetInstance().GetListOfPubInInventory();
        List<string> myPubListing = new List<string>( arrPubs );

		// Works on a copy, so the pool itself stays intact between calls.
		List<string> theRestOfThePossibleSuperGachapons = new List<string>( this.possibleSuperGachapon );

        for (int i = 0; i < myPubListing.Count; i++)
        {
            if (this.possibleSuperGachapon.Contains(myPubListing[i]))
            {
                // Only owned gachapon at or above max level leave the candidate set, and unowned
                // ones stay. Example: pool {A, B}, with A owned at max and B not owned, leaves
                // {B}, so the result is true.
                if (PlayerProfile.GetInstance().GetGachaponLevel(myPubListing[i]) >= DCGachaponDataManager.GetInstance().GetGachaponData(myPubListing[i]).maxLevel)
				{
					theRestOfThePossibleSuperGachapons.Remove( myPubListing[i] );
				}          
            }
        }
        
        string strGachapons = string.Empty;
        
		if ( theRestOfThePossibleSuperGachapons.Count > 0)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Checks if there are common/normal gachapon that players do not yet have or still not max.
	/// </summary>
	/// <returns><c>true</c>, if players still dont have clone gachapon, <c>false</c> otherwise.</returns>
	public bool CanStillPurchaseCommonGachapon()
	{
		string[] arrPubs = PlayerProfile.GetInstance().GetListOfPubInInventory();
		List<string> myPubListing = new List<string>( arrPubs );
		
		// Same check as CanStillPurchaseSuperGachapon, run on the normal pool of Common and Rare
		// ids.
		List<string> theRestOfThePossibleGachapon = new List<string>( this.possibleNormalGachapon );
		
		for (int i = 0; i < myPubListing.Count; i++)
		{
			if (this.possibleNormalGachapon.Contains(myPubListing[i]))
			{
				// Pool ids all come from the data manager, so the Contains check above keeps this
				// lookup to ids it knows and avoids a null result.
				if (PlayerProfile.GetInstance().GetGachaponLevel(myPubListing[i]) >= DCGachaponDataManager.GetInstance().GetGachaponData(myPubListing[i]).maxLevel)
				{
					theRestOfThePossibleGachapon.Remove( myPubListing[i] );
				}          
			}
		}
		
		string strGachapons = string.Empty;
		
		if ( theRestOfThePossibleGachapon.Count > 0)
		{
			return true;
		}
		
		return false;
	}
    #endregion

}
