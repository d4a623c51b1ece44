/*
 * Checks rules kept by the shared user state and by the view manager: play-point regeneration, the
 * daily reward cycle, the gold box lock, and how the view stack pushes, pops and removes views and
 * message boxes. Private timestamps and counters are rewritten through reflection and then saved
 * or relaunched, so the app sees the state as if that time had passed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesCoreTests : Game
{
    /// <summary>
    /// GetField returns null for an unknown name, so a misspelled field fails the test at SetValue.
    /// </summary>
    static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    void ToLobbyAgain()
    {
        Relaunch();
        Front<UIIntro>().OnGameStartClick();
        Wait(0.5f);
    }

    [Fact]
    public void PlayPointsRegenerateOneEveryTenMinutesUpToFiveAndAreSaved()
    {
        LaunchToLobby();
        User.stagePlay.playPoint = 2;
        // Starting at 2 points with 25 minutes elapsed gives two whole 10-minute steps, so the
        // count becomes 4. The 5 leftover minutes are kept, so regenTime ends about 5 minutes in
        // the past.
        User.stagePlay.regenTime = DateTime.Now.AddMinutes(-25);
        Wait(0.1f);
        Assert.Equal(4, User.stagePlay.playPoint);
        Assert.InRange((DateTime.Now - User.stagePlay.regenTime).TotalMinutes, 4.9, 5.1);
        Relaunch();
        Assert.Equal(4, User.stagePlay.playPoint);

        User.stagePlay.playPoint = 0;
        // Three hours from 0 would give 18 points, but the count stops at 5.
        User.stagePlay.regenTime = DateTime.Now.AddHours(-3);
        Wait(0.1f);
        Assert.Equal(5, User.stagePlay.playPoint);
    }

    [Fact]
    public void TheDailyRewardGivesTheNextDayOncePerDayAndStartsAgainAfterTheLast()
    {
        LaunchToLobby();
        Assert.Equal(600, User.info.Gold);
        ToLobbyAgain();
        Front<UILobby>().OnEventDailyClick();
        Wait(2f);
        Front<UIEventDaily>().OnCancelClick();
        Assert.Equal(600, User.info.Gold);
        Assert.Null(User.inventory.GetItem(3));

        // Moving the receive time back a day makes the next start open the daily view. That view
        // gives one piece of item 3 and raises the count to 2.
        SetField(User.eventDaily, "m_ReceiveTime", DateTime.Now.AddDays(-1));
        AppManager.Instance.SaveLocalData();
        ToLobbyAgain();
        Front<UIEventDaily>();
        Assert.Equal(1, User.inventory.GetItem(3).Piece);
        Assert.Equal(2, User.eventDaily.ReceiveCount);

        // With the count at 7 and three days passed, the cycle starts over. Gold goes from 600 to
        // 700 and the count returns to 1.
        SetField(User.eventDaily, "m_ReceiveCount", 7);
        SetField(User.eventDaily, "m_ReceiveTime", DateTime.Now.AddDays(-3));
        AppManager.Instance.SaveLocalData();
        ToLobbyAgain();
        Front<UIEventDaily>();
        Assert.Equal(700, User.info.Gold);
        Assert.Equal(1, User.eventDaily.ReceiveCount);
    }

    [Fact]
    public void TheGoldBoxGivesFreeGoldOncePerLockAndByAdWhileLocked()
    {
        LaunchToLobby();
        User.info.Gold = 0;
        Front<UILobby>().OnBattleClick();
        Front<UIMultiRooms>().OnItemSelected(0);
        Wait(0.1f);
        UIMessageBox box = Front<UIMessageBox>();
        // With no gold, picking a room offers gold without the ad icon. It pays 100 to 200 and
        // locks the product for about an hour.
        Assert.False(box.adIcon.activeSelf);
        box.OnAdGoldClick();
        Front<UIMultiRooms>();
        Assert.InRange(User.info.Gold, 100, 200);
        GoldProduct product = User.shop.GetGoldProduct(1);
        Assert.True(product.GetTimeLeft() > TimeSpan.FromMinutes(59));

        User.info.Gold = 0;
        Front<UIMultiRooms>().OnItemSelected(0);
        Wait(0.1f);
        box = Front<UIMessageBox>();
        // While the lock runs, the offer shows the ad icon and pays the same range. The lock stays
        // in place.
        Assert.True(box.adIcon.activeSelf);
        box.OnAdGoldClick();
        Wait(0.1f);
        Assert.InRange(User.info.Gold, 100, 200);
        Assert.True(product.GetTimeLeft() > TimeSpan.FromMinutes(59));

        // A lock set 60 minutes back has ended, so the offer is free again.
        SetField(product, "m_LockTime", DateTime.Now.AddMinutes(-60));
        User.info.Gold = 0;
        Front<UIMultiRooms>().OnItemSelected(0);
        Wait(0.1f);
        Assert.False(Front<UIMessageBox>().adIcon.activeSelf);
    }

    [Fact]
    public void TheViewStackHidesCoveredViewsAndReturnsTheOutMessage()
    {
        LaunchToLobby();
        UILobby lobby = Front<UILobby>();
        UIViewManager views = UIViewManager.Instance;
        Dictionary<string, object> back = null;
        UIView option = views.PushView(typeof(UIOption), null, m => back = m);
        Assert.Empty(option.InMessage);
        Assert.False(lobby.gameObject.activeSelf);
        option.OutMessage = new Dictionary<string, object> { { "k", 1 } };
        views.BackView();
        Assert.Equal(1, back["k"]);
        Assert.True(lobby.gameObject.activeSelf);

        // A package view leaves the lobby visible and hides only its native ad. Removing the view
        // brings the ad back and calls back with an empty message.
        views.PushView(typeof(UIShopPackage), new Dictionary<string, object> { { "package_id", 1 } }, m => back = m);
        Assert.True(lobby.gameObject.activeSelf);
        Assert.False(lobby.nativeAds.gameObject.activeSelf);
        views.RemoveView(Front<UIShopPackage>());
        Assert.Empty(back);
        Assert.True(lobby.nativeAds.gameObject.activeSelf);
        Assert.Equal(1, views.GetCount());

        // Five boxes give (3, 2). The OK click counts ok, and the Cancel click counts cancel.
        // BackView calls the cancel callback when one is given (cancel 2) and the OK callback
        // otherwise (ok 2). The last OK makes ok 3, and its RemoveAll empties the stack.
        int ok = 0, cancel = 0;
        views.ShowMessageBox("", "", () => ok++, () => cancel++);
        Front<UIMessageBox>().OnOKClick();
        views.ShowMessageBox("", "", () => ok++, () => cancel++);
        Front<UIMessageBox>().OnCancelClick();
        views.ShowMessageBox("", "", () => ok++, () => cancel++);
        views.BackView();
        views.ShowMessageBox("", "", () => ok++);
        views.BackView();
        views.ShowMessageBox("", "", () => { ok++; views.RemoveAll(); }, () => cancel++);
        Front<UIMessageBox>().OnOKClick();
        Assert.Equal((3, 2), (ok, cancel));
        Assert.Equal(0, views.GetCount());
    }
}
