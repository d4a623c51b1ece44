using System;

/// <summary>
/// Stage progress and play points. Points regenerate one per RegenMinutes while below MaxPlayPoint.
/// </summary>
[Serializable]
public class StagePlay
{
    private const int MaxPlayPoint = 5;
    private const int RegenMinutes = 10;

    public int playPoint = MaxPlayPoint;
    // The next unlocked stage.
    public int playStage = 1;
    // Start of the running regeneration period.
    public DateTime regenTime = DateTime.Now;

    //-----------------------------------------------------------------------
    // Returns true when points were added.
    public bool RegenPlayPoint()
    {
        DateTime now = DateTime.Now;
        if (playPoint >= MaxPlayPoint)
        {
            // Full: the wait for the next point starts when one is spent.
            regenTime = now;
            return false;
        }

        int add = (int)((now - regenTime).TotalMinutes / RegenMinutes);
        if (add <= 0)
        {
            return false;
        }

        playPoint = Math.Min(MaxPlayPoint, playPoint + add);
        regenTime = playPoint >= MaxPlayPoint ? now : regenTime.AddMinutes(add * RegenMinutes);
        return true;
    }
}
