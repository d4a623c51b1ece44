// Stand-in for Unity IAP's PurchaseFailureReason (the values used).
namespace UnityEngine.Purchasing;

public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, PaymentDeclined = 5, Unknown = 7 }
