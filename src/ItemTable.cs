using System;

/// <summary>
/// One equipment item: category, resources, quality, pieces to complete and its stats.
/// </summary>
[Serializable]
public class ItemTable
{
    public int Id;
    public ItemType Type;
    // Ball prefab "Ball/<ResourceName>" or lane material name.
    public string ResourceName;
    public string IconName;
    public int ItemName;
    public ItemQuality Quality;
    public int Piece;
    public int Power;
    public int Spin;
    public float GoldUp;
    public int itemDesc;
}
