/*
 * Drives the 100-pin event from the lobby. A level gate, an ad-count gate and a rewarded-ad gate
 * stand in front of the play screen. Behind them is one three-frame game with 100 pins, whose
 * score of 230 must pay 300 gold, restart a timer of about three hours, and still hold after a
 * relaunch.
 */
using UnityEngine;
using Xunit;

public class Pin100Tests : Game
{
    [Fact]
    public void PlayPays300GoldFor230AndRestartsTheTimer()
    {
        LaunchToLobby();
        User.info.Level = 3;
        long gold = User.info.Gold;
        Front<UILobby>().On100PinClick();
        Wait(4f);
        Front<UISinglePin100Play>();
        Assert.Equal(100, Object.FindObjectsOfType<PinController>().Length);
        Roll(60);
        Roll(40);
        Wait(3f);
        // 60+40 clears all 100 pins in two balls, so frame one takes the next ball as a bonus:
        // 100+50 = 150. Frame two adds 50+20, so the screen shows 220; the final 10+0 brings it to
        // 230.
        Roll(50);
        Roll(20);
        Assert.Contains("220", Screen());
        Wait(3f);
        Roll(10);
        Roll(0);
        Wait(1.5f);
        Assert.Contains("+300", Front<UIMessageBox>().message.text);
        Assert.Equal(gold + 300, User.info.Gold);
        Assert.True(User.eventPin100.GetLeftTime().TotalMinutes > 179);
        Front<UIMessageBox>().OnOKClick();
        Wait(1f);
        Front<UILobby>();
        Relaunch();
        Assert.Equal(gold + 300, User.info.Gold);
    }

    [Fact]
    public void LockAdsAndNoticeWhileTheTimerRuns()
    {
        LaunchToLobby();
        User.info.Level = 2;
        Front<UILobby>().On100PinClick();
        Assert.Contains("too low", Front<UIMessageBox>().message.text);
        Front<UIMessageBox>().OnOKClick();

        User.info.Level = 3;
        User.eventPin100.ResetLockTime();
        User.eventPin100.adShowCount = 2;
        Front<UILobby>().On100PinClick();
        Wait(0.1f);
        Assert.Contains("No plays left", Screen());

        User.eventPin100.adShowCount = 0;
        // A skipped ad leaves the lobby in front. A watched one opens play and is counted, and the
        // count of 1 survives a relaunch.
        GoogleMobileAds.Api.RewardedAd.TestSkip = true;
        Front<UILobby>().On100PinClick();
        Wait(0.5f);
        Assert.Contains("not watched", Screen());
        Front<UILobby>();

        GoogleMobileAds.Api.RewardedAd.TestSkip = false;
        Front<UILobby>().On100PinClick();
        Wait(4f);
        Front<UISinglePin100Play>();
        Relaunch();
        Assert.Equal(1, User.eventPin100.adShowCount);
    }
}
