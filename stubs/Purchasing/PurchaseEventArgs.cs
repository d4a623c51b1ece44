// Stand-in for Unity IAP's PurchaseEventArgs.
namespace UnityEngine.Purchasing;

public class PurchaseEventArgs
{
    public Product purchasedProduct { get; internal set; }
}
