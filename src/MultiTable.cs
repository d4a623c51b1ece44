using System;

/// <summary>
/// One online match table (lane): entry fee, level lock, scene and rewards.
/// </summary>
[Serializable]
public class MultiTable
{
    public int id;
    public long fee;
    public int limitLv;
    public string resourceName;
    public string iconName;
    public int groundName;
    // Winner exp = CeilToInt(score * rewardExp).
    public float rewardExp;
    public int defeatExp;
}
