/// <summary>
/// Equipment categories (1..4 match UIEquip.Category) and the other reward kinds.
/// </summary>
public enum ItemType
{
    Ball = 1,
    Glove = 2,
    Shoes = 3,
    Lane = 4,
    Item,
    Gold,
    Heart,
    RemoveAds
}
