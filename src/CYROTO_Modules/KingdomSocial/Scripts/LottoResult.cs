/*
 * A plain data record for a lottery's status, win flag and end time, defaulting to no lottery, no
 * win and creation time in UTC.
 */
using System;
using UnityEngine;

using System.Xml.Serialization;


public class LottoResult
{
    public enum LottoStatus
    {
        NoLotto,
        Pending,
        Finished
    }

    
    public LottoStatus Status = LottoStatus.NoLotto;
    public bool Result = false;
    public DateTime EndTime = DateTime.UtcNow;
}
