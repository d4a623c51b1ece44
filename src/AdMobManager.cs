using System;
using GoogleMobileAds.Api;

/// <summary>
/// Rewarded video ads (one kept loaded, the next loaded after each show) and native ads on request.
/// </summary>
public class AdMobManager : SingletonMonoBehaviour<AdMobManager>
{
    // AdMob's test ad units.
    private const string RewardUnitId = "ca-app-pub-3940256099942544/5224354917";
    private const string NativeUnitId = "ca-app-pub-3940256099942544/2247696110";

    // The notice of ShowRewardVideoError (strings.json).
    private const int NoAdTextId = 1100;

    // The error a native ad request answers once the player has removed ads.
    private const string AdsRemovedError = "ads removed";

    private RewardedAd m_RewardedAd = null;
    private bool m_Loading = false;

    //-----------------------------------------------------------------------
    public override void Init()
    {
        MobileAds.Initialize((status) => LoadRewardVideo());
    }

    //-----------------------------------------------------------------------
    private void LoadRewardVideo()
    {
        if (m_Loading)
        {
            return;
        }
        m_Loading = true;
        RewardedAd.Load(RewardUnitId, new AdRequest(), (ad, error) =>
        {
            // A failed load leaves no ad; ShowRewardVideoError asks again.
            m_Loading = false;
            m_RewardedAd = ad;
        });
    }

    //-----------------------------------------------------------------------
    public bool IsRewardVideoLoaded()
    {
        return m_RewardedAd != null && m_RewardedAd.CanShowAd();
    }

    /// <summary>
    /// onResult runs when the ad closes: true when the reward was earned, false for a skipped ad
    /// or none loaded. The placement names the caller's button; this build sends no ad reports.
    /// </summary>
    public void ShowRewardVideo(Action<bool> onResult, string placement)
    {
        if (IsRewardVideoLoaded() == false)
        {
            onResult(false);
            return;
        }

        RewardedAd ad = m_RewardedAd;
        m_RewardedAd = null;
        bool rewarded = false;
        ad.OnAdFullScreenContentClosed += () =>
        {
            ad.Destroy();
            LoadRewardVideo();
            onResult(rewarded);
        };
        ad.Show((reward) => rewarded = true);
    }

    //-----------------------------------------------------------------------
    public void ShowRewardVideoError()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(NoAdTextId));
        LoadRewardVideo();
    }

    /// <summary>
    /// callback gets (null, ad) when one loaded, or (error text, null); with ads removed (package
    /// 1 owned) no ad loads.
    /// </summary>
    public void RequestNativeAd(Action<string, UnifiedNativeAd> callback)
    {
        if (SingletonMonoBehaviour<AppManager>.Instance.User.history.IsOwnPackage(1))
        {
            callback(AdsRemovedError, null);
            return;
        }
        AdLoader loader = new AdLoader.Builder(NativeUnitId).ForUnifiedNativeAd().Build();
        loader.OnUnifiedNativeAdLoaded += (sender, args) => callback(null, args.nativeAd);
        loader.OnAdFailedToLoad += (sender, args) => callback(args.LoadAdError.GetMessage(), null);
        loader.LoadAd(new AdRequest());
    }
}
