using System;
using Newtonsoft.Json;

/// <summary>
/// Roulette timer: a free spin once the lock (CommonId.RouletteLockMinutes) has run out, and up
/// to CommonId.RouletteAdLimit ad spins per lock period.
/// </summary>
[Serializable]
public class EventRoulette
{
    public int adShowCount = 0;

    [JsonProperty]
    private DateTime m_LockTime = DateTime.MinValue;

    //-----------------------------------------------------------------------
    public TimeSpan GetLeftTime()
    {
        float minutes = SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.RouletteLockMinutes);
        TimeSpan left = m_LockTime.AddMinutes(minutes) - DateTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    //-----------------------------------------------------------------------
    public bool IsLeftAd()
    {
        return adShowCount < (int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.RouletteAdLimit);
    }

    //-----------------------------------------------------------------------
    // Starts a new lock period; the ad count starts again with it.
    public void ResetLockTime()
    {
        m_LockTime = DateTime.Now;
        adShowCount = 0;
    }
}
