using System;
using Newtonsoft.Json;

/// <summary>
/// A shop box with a lock timer: it can be opened for free once LockTime plus the table's lock has
/// passed. Ad opens are counted per lock period: setting LockTime (a new period) clears adShowCount.
/// </summary>
[Serializable]
public class ItemBox
{
    public int Id;
    public int adShowCount = 0;

    [JsonProperty]
    private DateTime m_LockTime = DateTime.MinValue;

    [JsonIgnore]
    public BoxTable BoxTable
    {
        get { return SingletonMonoBehaviour<TableManager>.Instance.GetBox(Id); }
    }

    [JsonIgnore]
    public DateTime LockTime
    {
        get { return m_LockTime; }
        set
        {
            m_LockTime = value;
            adShowCount = 0;
        }
    }

    //-----------------------------------------------------------------------
    public bool IsOpen()
    {
        return GetTimeLeft() <= TimeSpan.Zero;
    }

    //-----------------------------------------------------------------------
    public TimeSpan GetTimeLeft()
    {
        TimeSpan left = m_LockTime.AddMinutes(BoxTable.lockMinutes) - DateTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    //-----------------------------------------------------------------------
    public string GetTimeLeftString()
    {
        TimeSpan left = GetTimeLeft();
        return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    //-----------------------------------------------------------------------
    public bool IsLeftAd()
    {
        return adShowCount < BoxTable.adLimit;
    }
}
