// Stand-in for Unity IAP's UnityPurchasing: purchases fail as unpaid unless a test approves.
using System.Collections.Generic;

namespace UnityEngine.Purchasing;

public static class UnityPurchasing
{
    // One purchase per approval; cleared on Engine.Reset.
    internal static readonly List<string> s_Approved = new List<string>();

    static UnityPurchasing() => Engine.Resetting += s_Approved.Clear;

    public static void TestApprove(string productId) => s_Approved.Add(productId);

    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        var controller = new StoreController(listener, builder.m_Products);
        GoogleMobileAds.Api.NextTick.Run(() => listener.OnInitialized(controller, controller));
    }
}
