// Stand-in for Unity IAP's store controller: answers on the next tick.
using System.Collections.Generic;

namespace UnityEngine.Purchasing;

internal class StoreController : IStoreController, IExtensionProvider
{
    private readonly IStoreListener m_Listener;

    public ProductCollection products { get; }

    internal StoreController(IStoreListener listener, List<Product> products)
    {
        m_Listener = listener;
        this.products = new ProductCollection(products);
    }

    // Unpaid unless the test approved this product.
    public void InitiatePurchase(string productId)
    {
        Product product = products.WithID(productId);
        GoogleMobileAds.Api.NextTick.Run(() =>
        {
            if (product == null) m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            else if (!UnityPurchasing.s_Approved.Remove(productId)) m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            else m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        });
    }
}
