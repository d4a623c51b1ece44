/*
 * Saves only an id and the moment the lock last restarted; the table row is looked up by id on
 * every read, and the time left is that moment plus the row's lockMinutes minus now, floored at
 * zero.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// A shop gold product with a lock timer (free once the lock has passed; ResetLockTime restarts it).
/// </summary>
[Serializable]
public class GoldProduct
{
    public int id;

    [JsonProperty]
    private DateTime m_LockTime = DateTime.MinValue;

    [JsonIgnore]
    public GoldProductTable goldProductTable
    {
        get { return SingletonMonoBehaviour<TableManager>.Instance.GetGoldProduct(id); }
    }

    //-----------------------------------------------------------------------
    public TimeSpan GetTimeLeft()
    {
        TimeSpan left = m_LockTime.AddMinutes(goldProductTable.lockMinutes) - DateTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    //-----------------------------------------------------------------------
    public string GetTimeLeftString()
    {
        TimeSpan left = GetTimeLeft();
        // Hours come from TotalHours, so 1 day 2 h 5 min 9 s reads 26:05:09 instead of wrapping to
        // 02:05:09.
        return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    //-----------------------------------------------------------------------
    public void ResetLockTime()
    {
        m_LockTime = DateTime.Now;
    }
}
