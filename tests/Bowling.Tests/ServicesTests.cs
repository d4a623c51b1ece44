/*
 * Exercises features that rest on outside services, set up through test hooks on the ad, Facebook,
 * notification and engine stubs. The features are the roulette, the ranking boards read from a
 * save file, the profile and Facebook login, the level-up ad reward, result notices, Google Play
 * sign-in, the native ad panel and the reminder scheduled on pause or quit. Helpers at the top
 * find scene objects, child parts by name, and private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using GoogleMobileAds.Api;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests : Game
{
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static T Part<T>(Component view, string name) where T : Component => view.transform.Find(name).GetComponent<T>();
    static string Notice => UIViewManager.Instance.Common.textNotice.text;

    static FieldInfo Private(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
    static T Field<T>(object owner, string name) => (T)Private(owner, name).GetValue(owner);
    /// <summary>
    /// SetLock rewrites the private m_LockTime that an event's timer counts from.
    /// </summary>
    static void SetLock(object owner, DateTime time) => Private(owner, "m_LockTime").SetValue(owner, time);

    /// <summary>
    /// Goes from the intro to the lobby and declines the daily reward view if it comes up first.
    /// </summary>
    void ToLobby()
    {
        Front<UIIntro>().OnGameStartClick();
        Wait(1f);
        if (FrontView is UIEventDaily daily)
        {
            daily.OnCancelClick();
            Wait(0.5f);
        }
    }

    // Plays stage 1 from the lobby to its result: strikes in frames 1 and 2 (30, the goal), two gutter balls in frame 3.
    void PlayStage1(bool fromLobby = true)
    {
        if (fromLobby)
        {
            Front<UILobby>().OnStageClick();
            Front<UIStageList>().OnStageClick(1);
        }
        foreach (int pins in new[] { 10, 10, 0, 0 })
        {
            Roll(pins);
        }
        Wait(1f);
        Front<UISingleStageResult>();
    }

    [Fact]
    public void RouletteSpinPaysTheRowAndRestartsTheTimerAndX2PaysAgain()
    {
        // The first spin is free. It pays the Count of the table row at pickNum and restarts a
        // timer of more than 239 minutes.
        RewardedAd.TestNoFill = true;
        LaunchToLobby();
        long gold = User.info.Gold;
        Front<UILobby>().OnRulletClick();
        Front<UILobbyRoulette>();
        UIGameRoulette wheel = Find<UIGameRoulette>();
        wheel.OnSpinClick();
        Wait(3.5f);
        long row = TableManager.Instance.GetRoulette(wheel.pickNum).Count;
        Assert.Equal(gold + row, User.info.Gold);
        Assert.True(User.eventRoulette.GetLeftTime().TotalMinutes > 239);
        RewardedAd.TestNoFill = false;
        // Once ads fill again, the first X2 click only shows notice 1100. Over the clicks that
        // follow, the row is paid once more, so gold ends at gold + 2 × row.
        wheel.OnX2Click();
        Assert.Equal(UtilLocal.Get(1100), Notice);
        Wait(0.2f);
        wheel.OnX2Click();
        Wait(0.5f);
        wheel.OnX2Click();
        Wait(0.5f);
        Assert.Equal(gold + 2 * row, User.info.Gold);
        // Escape returns to the lobby, whose countdown reads 03:59:5x.
        Engine.PressKey(KeyCode.Escape);
        Wait(0.2f);
        Assert.Contains("03:59:5", Screen());
        Relaunch();
        Assert.Equal(gold + 2 * row, User.info.Gold);
    }

    [Fact]
    public void RouletteTimerAllowsAdSpinsUpToTheLimitThenAFreeSpinOnceItRunsOut()
    {
        LaunchToLobby();
        Front<UILobby>().OnRulletClick();
        UIGameRoulette wheel = Find<UIGameRoulette>();
        wheel.OnSpinClick();
        Wait(3.5f);
        // After the free spin, each further spin is paid by an ad. The first two raise adShowCount
        // to 1 and 2 and add gold; the third shows notice 282 and pays nothing.
        for (int spin = 1; spin <= 2; spin++)
        {
            long before = User.info.Gold;
            wheel.OnSpinClick();
            Wait(3.5f);
            Assert.Equal(spin, User.eventRoulette.adShowCount);
            Assert.True(User.info.Gold > before);
        }
        long gold = User.info.Gold;
        wheel.OnSpinClick();
        Wait(3.5f);
        Assert.Equal(UtilLocal.Get(282), Notice);
        Assert.Equal(gold, User.info.Gold);

        // A lock set 241 minutes back has outrun the timer, so the spin is free again. It clears
        // adShowCount and restarts the timer.
        SetLock(User.eventRoulette, DateTime.Now.AddMinutes(-241));
        wheel.OnSpinClick();
        Wait(3.5f);
        Assert.True(User.info.Gold > gold);
        Assert.Equal(0, User.eventRoulette.adShowCount);
        Assert.True(User.eventRoulette.GetLeftTime().TotalMinutes > 239);
    }

    [Fact]
    public void RankingShowsTheBoardsTopTenAndMyRowAndTheRewardIsTakenOnce()
    {
        LaunchToLobby();
        Front<UILobby>().OnRankingClick();
        UIRanking ranking = Front<UIRanking>();
        // The first board's top row and the user's own row at rank 6 are shown, along with text
        // 211 filled with 4.
        Assert.Contains("1 | Lv.42 | StrikeKing | 318 | 1:30:12", Screen());
        Assert.Contains("6 | Lv.1 | Guest | 0", Screen());
        Assert.Contains(UtilLocal.Get(211, 4), Screen());
        Button reward = Part<Button>(ranking, "m_Reward");
        Assert.True(reward.interactable);
        ranking.OnRewardClick();
        // The second toggle switches to the other game type's board.
        Field<List<Toggle>>(ranking, "m_GameTypes")[1].isOn = true;
        Assert.Contains("HundredHero", Screen());
        Assert.DoesNotContain("StrikeKing", Screen());

        string file = Path.Combine(m_SaveFolder, "ranking.txt");
        JArray boards = JArray.Parse(File.ReadAllText(file));
        JArray rows = (JArray)boards[0]["rankings"];
        // Appending ranks 7 to 12 to the first board gives it more than ten rows. After a relaunch
        // only ranks up to 10 are shown, text 210 replaces the reward text, and the reward button
        // stays disabled because the reward was already taken.
        for (int i = 7; i <= 12; i++)
        {
            rows.Add(new JObject { ["ranking"] = i, ["userName"] = "P" + i, ["playTime"] = 0 });
        }
        File.WriteAllText(file, boards.ToString());
        Relaunch();
        ToLobby();
        Front<UILobby>().OnRankingClick();
        Assert.Contains("P10", Screen());
        Assert.DoesNotContain("P11", Screen());
        Assert.Contains(UtilLocal.Get(210), Screen());
        Assert.False(Part<Button>(Front<UIRanking>(), "m_Reward").interactable);
    }

    [Fact]
    public void ProfileShowsStatsSlotsAndRecordsAndFacebookLoginSetsTheFlagAndName()
    {
        LaunchToLobby();
        // 7 wins and 3 losses show as 10 played with a 70.0% rate.
        User.history.multi.win = 7;
        User.history.multi.lose = 3;
        UIViewManager.Instance.Top.OnProfileClick();
        UIProfile profile = Front<UIProfile>();
        Assert.Equal(User.inventory.GetPower().ToString(), profile.statPower.text);
        Assert.Equal("Rookie Ball", profile.EquipSlots[0].ItemName.text);
        Assert.False(profile.EquipSlots[1].ItemName.gameObject.activeSelf);
        Assert.Contains("10 played, 7 won (70.0%)", Screen());

        // Without a test account the login fails and the flag stays off. With one, the flag is
        // set, and the account name replaces the user name on screen and in the saved data.
        profile.OnFacebookLogin();
        Wait(0.2f);
        Assert.False(User.pluginInfo.isFacebookLogin);
        FB.TestUser = new FB.TestAccount { Name = "Ann Lee", PictureUrl = "http://pic/ann.png" };
        profile.OnFacebookLogin();
        Wait(0.2f);
        Assert.True(User.pluginInfo.isFacebookLogin);
        Assert.Equal("Ann Lee", User.info.UserName);
        Assert.Equal("Ann Lee", profile.UserName.text);
        Relaunch();
        Assert.Equal("Ann Lee", User.info.UserName);
    }

    [Fact]
    public void LevelUpRewardAdButtonPaysTimesTheMultiplierOnlyForAWatchedAd()
    {
        LaunchToLobby();
        // At 99 exp, clearing stage 1 gains a level, so the level-up reward view follows the
        // result.
        User.info.Exp = 99;
        PlayStage1();
        Wait(7.5f);
        UILevelUpReward levelUp = Front<UILevelUpReward>();
        long gold = User.info.Gold;
        // A skipped ad shows notice 21 and pays nothing. A watched one pays 300 gold and closes
        // the view.
        RewardedAd.TestSkip = true;
        levelUp.OnAdsClick();
        Wait(0.2f);
        Assert.Equal(UtilLocal.Get(21), Notice);
        Assert.Equal(gold, User.info.Gold);
        RewardedAd.TestSkip = false;
        Wait(0.2f);
        Front<UILevelUpReward>().OnAdsClick();
        Wait(0.2f);
        Assert.Equal(gold + 300, User.info.Gold);
        Assert.IsNotType<UILevelUpReward>(FrontView);
    }

    // Plays stage 1 from the lobby; gives the title of the notice that follows the result.
    string NoticeAfterStage1()
    {
        PlayStage1();
        Wait(7f);
        return Front<UIMessageBoxNotice01>().title.text;
    }

    [Fact]
    public void ResultNoticesShowOnceAndACancelStopsThemUntilRestart()
    {
        LaunchToLobby();
        // The first notice is 1060. Its OK leads to the shop, where the box is opened, and the
        // next clear shows notice 1000.
        Assert.Equal(UtilLocal.Get(1060), NoticeAfterStage1());
        Assert.Contains(UtilLocal.Get(284), Screen());
        Front<UIMessageBoxNotice01>().OnOKClick();
        Wait(1f);
        Front<UIShop>().OnBoxClick(1);
        Front<UIBoxOpen>().OnCloseClick();
        UIViewManager.Instance.Bottom.SetCategory(UIBottom.Category.Lobby);
        Assert.Equal(UtilLocal.Get(1000), NoticeAfterStage1());
        // Cancel stops notices for this run, so the retried stage ends on its result with no
        // notice.
        Front<UIMessageBoxNotice01>().OnCancelClick();
        User.info.Level = 3;
        Front<UISingleStageResult>().OnRetryClick();
        PlayStage1(false);
        Wait(7f);
        Front<UISingleStageResult>();

        Relaunch();
        ToLobby();
        // After a relaunch the notices resume with 1001, whose OK opens the rooms; noticeMultis
        // then holds 1 and 2.
        Assert.Equal(UtilLocal.Get(1001), NoticeAfterStage1());
        Assert.Contains(UtilLocal.Get(308), Screen());
        Front<UIMessageBoxNotice01>().OnOKClick();
        Wait(1f);
        Front<UIMultiRooms>();
        Assert.Equal(new[] { 1, 2 }, User.history.noticeMultis);
    }

    [Fact]
    public void AchievementsAndLeaderboardNeedNetworkAndSignIn()
    {
        LaunchToLobby();
        UILobby lobby = Front<UILobby>();
        // With no network, achievements show notice 220. With a network but no signed-in social
        // user, the leaderboard reports a login failure and opens nothing.
        Application.internetReachability = NetworkReachability.NotReachable;
        lobby.OnAchievementClick();
        Assert.Equal(UtilLocal.Get(220), Notice);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        lobby.OnLeaderboardClick();
        Assert.Equal("GooglePlay login fail", Notice);
        Assert.Empty(Engine.SocialLog);
        // Once a social user name exists, both calls go through, sign-in is flagged, and the name
        // is copied into user info.
        Engine.SocialUserName = "Bo";
        lobby.OnAchievementClick();
        lobby.OnLeaderboardClick();
        Assert.Equal(new[] { "achievements", "leaderboard" }, Engine.SocialLog);
        Assert.True(User.pluginInfo.isGooglePlayLogin);
        Assert.Equal("Bo", User.info.UserName);
    }

    [Fact]
    public void NativeAdPanelShowsALoadedAdAndTheNormalPanelOnNoFill()
    {
        // A loaded ad fills the native panel with its title and advertiser. A rating of 4.5 fills
        // 0.9 of the stars, that is 4.5 out of 5.
        AdLoader.TestNativeAd = new UnifiedNativeAd("Roll Faster", "Acme", "Install", 4.5, adChoicesLogo: new Texture2D(16, 16));
        LaunchToLobby();
        UINativeAds ads = Find<UINativeAds>();
        Assert.True(ads.nativeAdsRoot.activeSelf);
        Assert.False(ads.normalRoot.activeSelf);
        Assert.Contains("Roll Faster | Acme", Screen());
        Assert.Equal(0.9f, ads.starRating.fillAmount, 3);
        AdLoader.TestNativeAd = null;
        // Within 13 seconds the panel reloads, finds no ad, and falls back to the normal panel.
        Wait(13f);
        Assert.True(ads.normalRoot.activeSelf);
        Assert.False(ads.nativeAdsRoot.activeSelf);

        // Remove ads bought: a loadable ad no longer shows.
        AdLoader.TestNativeAd = new UnifiedNativeAd("Roll Faster", "Acme", "Install", 4.5, adChoicesLogo: new Texture2D(16, 16));
        User.history.AddOwnPackage(1);
        Wait(13f);
        Assert.True(ads.normalRoot.activeSelf);
    }

    [Fact]
    public void ReminderIsScheduledOnPauseAndQuitPromptUnlessTurnedOffInOptions()
    {
        LaunchToLobby();
        // Pausing schedules one reminder with text 224. It fires about 20 minutes after the daily
        // reward's remaining time ends, and resuming cancels it.
        Engine.Pause(true);
        AndroidNotification reminder = Assert.Single(AndroidNotificationCenter.Scheduled);
        Assert.Equal(UtilLocal.Get(224), reminder.Text);
        Assert.InRange((reminder.FireTime - DateTime.Now - User.eventDaily.GetLeftTime()).TotalMinutes, 19, 21);
        Engine.Pause(false);
        Assert.Empty(AndroidNotificationCenter.Scheduled);

        // Escape opens the quit prompt and schedules the reminder. Cancel removes it, while OK
        // requests quit and keeps it.
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Assert.Single(AndroidNotificationCenter.Scheduled);
        Front<UIMessageBox>().OnCancelClick();
        Assert.Empty(AndroidNotificationCenter.Scheduled);
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Front<UIMessageBox>().OnOKClick();
        Assert.True(Engine.QuitRequested);
        Assert.Single(AndroidNotificationCenter.Scheduled);
        Engine.Pause(false);

        UIViewManager.Instance.Top.OnOptionClick();
        UIOption option = Front<UIOption>();
        Assert.True(option.push.isOn);
        // With push off, the next pause schedules nothing, and the setting is saved across the
        // relaunch.
        option.push.isOn = false;
        // A tap on a spin toggle flips it; the one that is on stays on.
        option.spinTypes[1].isOn = true;
        option.spinTypes[1].isOn = false;
        Assert.Equal(new[] { false, true, false }, option.spinTypes.Select(t => t.isOn));
        // Index 1 corresponds to Gyro, which is the spin type saved after the two taps.
        Assert.Equal(Option.SpinType.Gyro, User.option.spinType);
        option.OnCloseClick();
        Engine.Pause(true);
        Assert.Empty(AndroidNotificationCenter.Scheduled);
        Relaunch();
        Assert.False(User.option.pushEnable);
    }
}
