using System;

/// <summary>
/// One shop box: price kind, pieces per open, quality weights, gold prices and its lock timer.
/// </summary>
[Serializable]
public class BoxTable
{
    public int id;
    public PriceType priceType;
    public string iconName;
    public int boxName;
    public int getTotal;
    public int normal;
    public int rare;
    public int epic;
    public int legend;
    public int count;
    public int adCount;
    public int x5Count;
    public int x5CountTotal;
    public int lockMinutes;
    public int adLimit;
}
