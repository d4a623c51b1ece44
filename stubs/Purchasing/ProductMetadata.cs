// Stand-in for Unity IAP's ProductMetadata.
namespace UnityEngine.Purchasing;

public class ProductMetadata
{
    public string localizedTitle { get; internal set; }
    public string localizedPriceString { get; internal set; }
}
