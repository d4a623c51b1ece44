using System;
using Newtonsoft.Json;

/// <summary>
/// 100-pin event availability (SinglePin100Table 1): a level lock, a free start once the lock
/// timer has run out, and up to adLimit ad-paid starts while it runs.
/// </summary>
[Serializable]
public class EventPin100
{
    public int adShowCount = 0;

    [JsonProperty]
    private DateTime m_LockTime = DateTime.MinValue;

    private SinglePin100Table Table
    {
        get { return SingletonMonoBehaviour<TableManager>.Instance.GetPin100(1); }
    }

    //-----------------------------------------------------------------------
    public int GetLimitLevel()
    {
        return Table.limitLv;
    }

    //-----------------------------------------------------------------------
    public TimeSpan GetLeftTime()
    {
        TimeSpan left = m_LockTime.AddMinutes(Table.lockMinutes) - DateTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    //-----------------------------------------------------------------------
    public bool IsLeftAd()
    {
        return adShowCount < Table.adLimit;
    }

    //-----------------------------------------------------------------------
    // Called at the end of a play: starts a new lock period (and a new ad allowance) only when the
    // current one has run out, so an ad-paid play does not push the next free start back.
    public void ResetLockTime()
    {
        if (GetLeftTime() <= TimeSpan.Zero)
        {
            m_LockTime = DateTime.Now;
            adShowCount = 0;
        }
    }
}
