using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Daily login reward: one reward is due per calendar day, day ReceiveCount + 1 of the table; after
/// the last day the next due reward starts again at day 1.
/// </summary>
[Serializable]
public class EventDaily
{
    [JsonProperty]
    private int m_ReceiveCount = 0;
    [JsonProperty]
    private DateTime m_ReceiveTime = DateTime.MinValue;

    // Days already received in the current round.
    [JsonIgnore]
    public int ReceiveCount
    {
        get
        {
            if (m_ReceiveCount >= GetTable().Count && IsAvailableReceive() == true)
            {
                return 0;
            }
            return m_ReceiveCount;
        }
    }

    //-----------------------------------------------------------------------
    public bool IsAvailableReceive()
    {
        return DateTime.Now.Date > m_ReceiveTime.Date;
    }

    //-----------------------------------------------------------------------
    public bool IsAvailableReceive(int day)
    {
        return IsAvailableReceive() == true && day == ReceiveCount + 1;
    }

    //-----------------------------------------------------------------------
    // Time until the next reward is due (zero when one is due now).
    public TimeSpan GetLeftTime()
    {
        if (IsAvailableReceive() == true)
        {
            return TimeSpan.Zero;
        }
        return m_ReceiveTime.Date.AddDays(1) - DateTime.Now;
    }

    //-----------------------------------------------------------------------
    public List<EventDailyTable.Day> GetTable()
    {
        return SingletonMonoBehaviour<TableManager>.Instance.GetEventDaily();
    }

    //-----------------------------------------------------------------------
    // Records today's grant.
    public void Reset()
    {
        m_ReceiveCount = ReceiveCount + 1;
        m_ReceiveTime = DateTime.Now;
    }
}
