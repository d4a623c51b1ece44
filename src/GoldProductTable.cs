using System;

/// <summary>
/// One gold product of the shop: reward range, store id, price kind and lock timer.
/// </summary>
[Serializable]
public class GoldProductTable
{
    public int id;
    public int goldName;
    public int minCount1;
    public int maxCount1;
    public string google_Id;
    public string iconName;
    public PriceType priceType;
    public ItemType receiveType1;
    public ItemType receiveType2;
    public int lockMinutes;
}
