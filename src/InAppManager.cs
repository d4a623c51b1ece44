/*
 * Registers the tables' store products, then runs one purchase at a time. BuyProduct records the
 * product id and callback, the store answers through ProcessPurchase or OnPurchaseFailed, and
 * EndBuy hands the result to that callback and clears it so the next purchase can begin.
 * m_Controller is set only once the store has initialized. Until then, or after a failed start, a
 * purchase fails at once, and titles and prices read as empty strings.
 */
using System;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases of the tables' google_Id products: gold products (consumable) and packages
/// (bought once). One purchase runs at a time.
/// </summary>
public class InAppManager : SingletonMonoBehaviour<InAppManager>, IStoreListener
{
    private IStoreController m_Controller = null;
    private string m_BuyId = null;
    private Action<bool, string, PurchaseFailureReason> m_OnBuy = null;

    //-----------------------------------------------------------------------
    public override void Init()
    {
        TableManager tables = SingletonMonoBehaviour<TableManager>.Instance;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The free gold product has no store id.
        tables.GetGoldProducts().FindAll(x => !string.IsNullOrEmpty(x.google_Id)).ForEach(x => builder.AddProduct(x.google_Id, ProductType.Consumable));
        tables.GetPackages().ForEach(x => builder.AddProduct(x.google_Id, ProductType.NonConsumable));
        // Initialization is asynchronous: the store later calls OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    //-----------------------------------------------------------------------
    public void BuyProduct(string productId, Action<bool, string, PurchaseFailureReason> callback)
    {
        if (m_Controller == null)
        {
            callback(false, productId, PurchaseFailureReason.PurchasingUnavailable);
            return;
        }
        // A waiting callback marks a purchase in flight. A second BuyProduct fails with
        // ExistingPurchasePending and leaves the first purchase's id and callback untouched.
        if (m_OnBuy != null)
        {
            callback(false, productId, PurchaseFailureReason.ExistingPurchasePending);
            return;
        }
        m_BuyId = productId;
        m_OnBuy = callback;
        m_Controller.InitiatePurchase(productId);
    }

    //-----------------------------------------------------------------------
    public string GetTitle(string productId)
    {
        Product product = GetProduct(productId);
        return product != null ? product.metadata.localizedTitle : "";
    }

    //-----------------------------------------------------------------------
    public string GetPrice(string productId)
    {
        Product product = GetProduct(productId);
        return product != null ? product.metadata.localizedPriceString : "";
    }

    //-----------------------------------------------------------------------
    private Product GetProduct(string productId)
    {
        return m_Controller != null ? m_Controller.products.WithID(productId) : null;
    }

    /// <summary>
    /// Hands the result to the waiting purchase's callback once.
    /// </summary>
    private void EndBuy(bool success, PurchaseFailureReason reason)
    {
        // The callback is cleared before it is invoked, so a callback that starts another purchase
        // is not rejected as pending.
        Action<bool, string, PurchaseFailureReason> onBuy = m_OnBuy;
        m_OnBuy = null;
        if (onBuy != null)
        {
            onBuy(success, m_BuyId, reason);
        }
    }

    //-----------------------------------------------------------------------
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
    }

    //-----------------------------------------------------------------------
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_Controller = null;
    }

    /// <summary>
    /// The callback grants the goods and saves, so the purchase is complete on return.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // The reason is not read on success.
        EndBuy(true, PurchaseFailureReason.Unknown);
        // Complete tells the store the purchase is finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    //-----------------------------------------------------------------------
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // With no purchase waiting, EndBuy finds no callback and nothing happens.
        EndBuy(false, failureReason);
    }
}
