/*
 * Decides whether a lotto succeeds. Gate 10002 always wins. For any other gate, each call reads
 * and then increments a persisted use count, and the win chance drops by 10 points per earlier use
 * until the cap returns false. The wait is 0.05 hours in debug builds and 5 otherwise.
 */
using System;
using UnityEngine;

public class DCLottoGenerator : ILottoGenerator
{
	private const string GACHA_USE_COUNT = "LottoUseCount";
	private const int MaxLottoUseCount = 5;
	private const int TUTORIAL_LOCKED_GATE_ID = 10002;

	private int gateId;
	public DCLottoGenerator(int gateId)
	{
		this.gateId = gateId;
	}
	
	public bool GetLottoResult ()
	{
		if (this.gateId == TUTORIAL_LOCKED_GATE_ID)
		{
			return true;
		}

        // Start with the initial state.
        int count = PersistentStorage.GetInt(GACHA_USE_COUNT);

        // Increment the stored use count.
		PersistentStorage.SetInt(GACHA_USE_COUNT, count + 1);

        // We have run out of gacha uses. Stop.
        if (count >= MaxLottoUseCount - 1)
        {
            return false;
        }

		// Count is at most 3 here, so prob is 100, 90, 80 or 70. Since Range gives 0 to 99 and the
		// test uses <=, count 2 wins on 81 of 100 values.
		int prob = count > 7 ? 20 : 100 - 10 * count;

		int randomNumber = UnityEngine.Random.Range(0, 100);
		
		Debug.Log("LottoUseCount :" + count + 
		          " Chance :" + prob + 
		          " RandonNumber :" + randomNumber + 
		          " Result :" + (randomNumber <= prob));
		
		return randomNumber <= prob;
	}
	
	public double WaitingTimeInHour ()
	{
		if (Debug.isDebugBuild)
		{
			return 0.05f;
		}

		return 5d;
	}
}
