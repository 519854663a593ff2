/*
 * Holds reward transactions as ready-made JSON strings. It posts them as one object, resets them
 * to empty, or appends another list's entries during a merge.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardTransactionList : List<string>, IJsonSerializable, IUserData
{
    #region IJsonSerializable implementation

    /// <summary>
    /// Each entry is inserted as it is between commas, so each must already be valid JSON; an empty
    /// list gives an empty rewards array.
    /// </summary>
    public string ToJson()
    {
        bool first = true;
        string result = "{ \"rewards\":[";
        foreach (string eachReward in this)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                result += ",";
            }
            result += eachReward;
        }
        result += "]}";
        return result;
    }
    #endregion

    #region IUserData

    public void GenerateDefaultData()
    {
        this.Clear();
    }

    public void MergeWith(RewardTransactionList oldRewardTransactionList)
    {
        this.AddRange(oldRewardTransactionList);
    }
    #endregion
}
