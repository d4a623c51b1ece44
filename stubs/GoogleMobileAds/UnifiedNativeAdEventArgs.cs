// Stand-in for AdMob's UnifiedNativeAdEventArgs.
using System;

namespace GoogleMobileAds.Api;

public class UnifiedNativeAdEventArgs : EventArgs
{
    public UnifiedNativeAd nativeAd { get; set; }
}
