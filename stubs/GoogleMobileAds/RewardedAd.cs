// Stand-in for AdMob's RewardedAd: loads, and shown reports the reward then closes (next tick).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api;

public class RewardedAd
{
    // Test hooks (no reward / loads fail), cleared on Engine.Reset.
    public static bool TestSkip;
    public static bool TestNoFill;

    private bool m_Shown, m_Destroyed;

    public event Action OnAdFullScreenContentClosed;

    static RewardedAd() => Engine.Resetting += () => TestSkip = TestNoFill = false;

    public static void Load(string adUnitId, AdRequest request, Action<RewardedAd, LoadAdError> adLoadCallback)
    {
        bool noFill = TestNoFill;
        // Ignores the ad unit id and request and answers on a later frame with an ad or "No fill",
        // unlike AdMob, which sends a real request.
        NextTick.Run(() =>
        {
            if (noFill) adLoadCallback(null, new LoadAdError("No fill"));
            else adLoadCallback(new RewardedAd(), null);
        });
    }

    public bool CanShowAd() => !m_Shown && !m_Destroyed;

    public void Show(Action<Reward> userRewardEarnedCallback)
    {
        if (!CanShowAd()) return;
        m_Shown = true;
        bool skip = TestSkip;
        NextTick.Run(() =>
        {
            if (!skip) userRewardEarnedCallback(new Reward());
            OnAdFullScreenContentClosed?.Invoke();
        });
    }

    public void Destroy() => m_Destroyed = true;
}
