// Stand-in for AdMob's MobileAds.
using System;

namespace GoogleMobileAds.Api;

public static class MobileAds
{
    /// <summary>
    /// This answers on the next tick with an empty status, without starting any of the SDK's
    /// adapters.
    /// </summary>
    public static void Initialize(Action<InitializationStatus> initCompleteAction) =>
        NextTick.Run(() => initCompleteAction(new InitializationStatus()));
}
