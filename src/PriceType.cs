/// <summary>
/// How a box or a gold product is paid.
/// </summary>
public enum PriceType
{
    Free,
    Gold,
    InApp
}
