using System;

/// <summary>
/// One player level: exp needed to leave it and the reward for reaching it.
/// </summary>
[Serializable]
public class LevelTable
{
    public int Level;
    public long NeedExp;
    public ItemType RewardType1;
    public int RewardCount1;
}
