// Stand-in for Unity IAP's ConfigurationBuilder.
using System.Collections.Generic;

namespace UnityEngine.Purchasing;

public class ConfigurationBuilder
{
    internal readonly List<Product> m_Products = new List<Product>();

    public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

    /// <summary>
    /// The product type is dropped here, unlike Unity IAP.
    /// </summary>
    public ConfigurationBuilder AddProduct(string id, ProductType type)
    {
        m_Products.Add(new Product(id));
        return this;
    }
}
