using System;

/// <summary>
/// The reward of one roulette slot (pickNum 1..N).
/// </summary>
[Serializable]
public class RouletteTable
{
    public int pickNum;
    public ItemType RewardType;
    public int Count;
}
