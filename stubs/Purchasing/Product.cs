// Stand-in for Unity IAP's Product: no store, so title = id, price empty.
namespace UnityEngine.Purchasing;

public class Product
{
    public ProductDefinition definition { get; }
    public ProductMetadata metadata { get; }

    internal Product(string id)
    {
        definition = new ProductDefinition { id = id };
        metadata = new ProductMetadata { localizedTitle = id, localizedPriceString = "" };
    }
}
