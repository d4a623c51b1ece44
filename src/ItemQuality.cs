/// <summary>
/// Item quality; the int values index the quality widgets of the item views.
/// </summary>
public enum ItemQuality
{
    Normal,
    Rare,
    Epic,
    Legend
}
