// Stand-in for AdMob's AdLoader: "No fill" (next tick) unless a test set TestNativeAd.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api;

public class AdLoader
{
    // Test hook, cleared on Engine.Reset.
    public static UnifiedNativeAd TestNativeAd;

    public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    static AdLoader() => Engine.Resetting += () => TestNativeAd = null;

    public void LoadAd(AdRequest request)
    {
        UnifiedNativeAd ad = TestNativeAd;
        NextTick.Run(() =>
        {
            if (ad != null) OnUnifiedNativeAdLoaded?.Invoke(this, new UnifiedNativeAdEventArgs { nativeAd = ad });
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { LoadAdError = new LoadAdError("No fill") });
        });
    }

    public class Builder
    {
        /// <summary>
        /// The ad unit ID is ignored and nothing is requested, unlike AdMob, which loads an ad from
        /// that unit.
        /// </summary>
        public Builder(string adUnitId) { }

        public Builder ForUnifiedNativeAd() => this;

        public AdLoader Build() => new AdLoader();
    }
}
