/*
 * Checks the lobby that LaunchToLobby leads to. It covers the level locks on the 100-pin event and
 * on battle, the two event countdowns and their ad badges, the start package bought through the
 * test store, and the Escape key on views and on quitting. After each click or key press a short
 * Wait runs frames so the views have updated before their texts and roots are read. Some steps
 * relaunch on the same save folder to show what was saved.
 */
using System;
using System.Reflection;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class LobbyTests : Game
{
    /// <summary>
    /// The 0.1 s of frames after the key press lets the views react before the next assertion.
    /// </summary>
    static void Escape()
    {
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
    }

    [Fact]
    public void TheLevelLockShowsItsLevelAndMessageUntilReached()
    {
        LaunchToLobby();
        UILobby lobby = Front<UILobby>();
        Assert.True(lobby.pin100LockRoot.activeSelf);
        // The lock root shows the level it needs; battle has no lock at the starting level.
        Assert.Equal("Lv 3", lobby.pin100Lock.text);
        Assert.False(lobby.multiLockRoot.activeSelf);
        lobby.On100PinClick();
        // A locked event answers with message 296 and does not open the event, whose string 15
        // stays off screen. OK then returns to the same lobby instance.
        Assert.Contains(UtilLocal.Get(296), Screen());
        Assert.DoesNotContain(UtilLocal.Get(15), Screen());
        Front<UIMessageBox>().OnOKClick();
        Wait(0.1f);
        Assert.Same(lobby, Front<UILobby>());

        // The level is raised while the lobby is open. The lock is gone once the lobby is shown
        // again after the room list, which hid the lobby while it was in front.
        User.info.Level = 3;
        lobby.OnBattleClick();
        Front<UIMultiRooms>();
        Assert.False(lobby.gameObject.activeSelf);
        Escape();
        Assert.Same(lobby, Front<UILobby>());
        Assert.False(lobby.pin100LockRoot.activeSelf);
    }

    [Fact]
    public void EventTimersShowWhileLockedWithTheAdBadgeWhileAdsRemain()
    {
        LaunchToLobby();
        UILobby lobby = Front<UILobby>();
        // No countdown shows until an event has a lock time.
        Assert.False(lobby.pin100LeftTimeRoot.activeSelf);
        Assert.False(lobby.rouletteLeftTimeRoot.activeSelf);

        User.eventPin100.ResetLockTime();
        User.eventRoulette.ResetLockTime();
        Wait(0.1f);
        // The countdowns show 3 and 4 hours less one second because some real time passes before
        // the lobby redraws. The ad badges show because no ad has been watched.
        Assert.Equal("02:59:59", lobby.pin100LeftTime.text);
        Assert.Equal("03:59:59", lobby.rouletteLeftTime.text);
        Assert.True(lobby.pin100LeftTimeAdsRoot.activeSelf);
        Assert.True(lobby.rouletteLeftTimeAdsRoot.activeSelf);

        // Two ads per event hide both badges.
        User.eventPin100.adShowCount = 2;
        User.eventRoulette.adShowCount = 2;
        Wait(0.1f);
        Assert.False(lobby.pin100LeftTimeAdsRoot.activeSelf);
        Assert.False(lobby.rouletteLeftTimeAdsRoot.activeSelf);

        // m_LockTime is private, so reflection moves the pin100 lock to 180 minutes ago. Its
        // countdown then disappears while the roulette one, still running, stays.
        typeof(EventPin100).GetField("m_LockTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(User.eventPin100, DateTime.Now.AddMinutes(-180));
        Wait(0.1f);
        Assert.False(lobby.pin100LeftTimeRoot.activeSelf);
        Assert.True(lobby.rouletteLeftTimeRoot.activeSelf);
    }

    [Fact]
    public void TheStartPackageGrantsNothingUnpaidAndEverythingOnceApproved()
    {
        LaunchToLobby();
        UILobby lobby = Front<UILobby>();
        long gold = User.info.Gold;
        lobby.OnStartPackageClick();
        Assert.Contains("start_package", Screen());
        Front<UIShopPackage>().OnOkClick();
        Wait(0.2f);
        // Without store approval OK grants nothing: gold is unchanged, package 2 is not owned and
        // the lobby button stays.
        Assert.Equal(gold, User.info.Gold);
        Assert.False(User.history.IsOwnPackage(2));
        Assert.True(lobby.startPackage.activeSelf);

        // Once the test store approves the product, the same path grants 5000 gold, 15 play points
        // and 5 pieces of item 2, marks package 2 as owned and shows message 22 with the product
        // id.
        UnityPurchasing.TestApprove("start_package");
        lobby.OnStartPackageClick();
        Front<UIShopPackage>().OnOkClick();
        Wait(0.2f);
        Assert.Equal(gold + 5000, User.info.Gold);
        Assert.Equal(15, User.stagePlay.playPoint);
        Assert.Equal(5, User.inventory.GetItem(2).Piece);
        Assert.True(User.history.IsOwnPackage(2));
        Assert.Contains(UtilLocal.Get(22, "start_package"), Screen());

        // After the relaunch the intro leads straight to the lobby. The button is hidden and the
        // gold is kept, so the grant and the ownership were saved.
        Relaunch();
        Front<UIIntro>().OnGameStartClick();
        Wait(0.5f);
        Assert.False(Front<UILobby>().startPackage.activeSelf);
        Assert.Equal(gold + 5000, User.info.Gold);
    }

    [Fact]
    public void EscapeClosesTheFrontViewOrAsksToQuit()
    {
        LaunchToLobby();
        Escape();
        Assert.Contains(UtilLocal.Get(16), Screen());
        // The quit question (string 16) on the lobby comes with one scheduled Android
        // notification, and Cancel clears it again.
        Assert.Single(AndroidNotificationCenter.Scheduled);
        Front<UIMessageBox>().OnCancelClick();
        Wait(0.1f);
        Front<UILobby>();
        Assert.Empty(AndroidNotificationCenter.Scheduled);

        // The first Escape opens the quit box and the second closes it, leaving the lobby in front
        // with nothing scheduled and no quit requested.
        Escape();
        Escape();
        Front<UILobby>();
        Assert.Empty(AndroidNotificationCenter.Scheduled);
        Assert.False(Engine.QuitRequested);

        // Gold changed just before quitting is there after the relaunch, so OK on the quit box
        // saves no later than it asks the engine to quit.
        User.info.Gold = 4321;
        Escape();
        Front<UIMessageBox>().OnOKClick();
        Assert.True(Engine.QuitRequested);
        Relaunch();
        Assert.Equal(4321, User.info.Gold);
    }
}
