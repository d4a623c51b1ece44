/*
 * Drives the game's startup path end to end through the inherited Game test base: first launch and
 * its save, relaunch from that save, Facebook login outcomes, recovery from an unreadable save,
 * and export then import of user data. Each test opens views with Launch, Front and Wait, then
 * checks User state, the save file or the Screen text.
 */
using System;
using System.Globalization;
using System.IO;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void FirstStartWritesTheSaveAndTheIntroLeadsToTheLobby()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is switched so the first start picks the country "fr", and the finally block
        // restores it so later tests keep the original culture.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            LaunchToLobby();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Front<UILobby>();
        Assert.Equal("fr", User.info.Country);
        Assert.Equal("fr", UIViewManager.Instance.Top.transform.Find("m_Flag").GetComponent<UnityEngine.UI.Image>().sprite.name);
        string save = File.ReadAllText(AppManager.Instance.GetLocalFileName());
        Assert.DoesNotContain("Gold", save);

        // Gold is raised and saved before Relaunch so the lobby text can show that the value came
        // back from disk.
        User.info.Gold = 1234;
        AppManager.Instance.SaveLocalData();
        Relaunch();
        Front<UIIntro>().OnGameStartClick();
        Wait(0.5f);
        Front<UILobby>();
        Assert.StartsWith("Guest | 1 | 1,234", Screen());
    }

    [Fact]
    public void AFacebookLoginHidesTheLoadingPanelWhenItEndsCancelledOrAutomatic()
    {
        // With no FB.TestUser set, the login ends without a user, and the loading panel must still
        // be hidden.
        Launch();
        Front<UIIntro>().OnFacebookLogin();
        Wait(0.2f);
        Assert.False(UIViewManager.Instance.transform.Find("m_Loading").gameObject.activeSelf);
        Assert.False(User.pluginInfo.isFacebookLogin);
        FB.TestUser = new FB.TestAccount { Name = "Ann Lee" };
        Front<UIIntro>().OnFacebookLogin();
        Wait(0.2f);
        Assert.True(User.pluginInfo.isFacebookLogin);

        // The test user is set before Launch here, so login happens automatically at startup
        // rather than through the intro button.
        Engine.Reset();
        FB.TestUser = new FB.TestAccount { Name = "Ann Lee" };
        Launch();
        Front<UIIntro>();
        Assert.Equal("Ann Lee", User.info.UserName);
        Assert.False(UIViewManager.Instance.transform.Find("m_Loading").gameObject.activeSelf);
    }

    [Fact]
    public void ADamagedSaveLeavesAFreshUser()
    {
        // A non-save text is written under a name built from GameDefine.dev, and startup must
        // still give a level 1 user with 500 gold and 2 boxes.
        File.WriteAllText(Path.Combine(m_SaveFolder, "zzzz_" + GameDefine.dev + ".txt"), "not a save");
        Launch();
        Assert.Equal(1, User.info.Level);
        Front<UIIntro>().OnGameStartClick();
        Wait(1f);
        Front<UISingleStagePlay>();
        Assert.Equal(500, User.info.Gold);
        Assert.Equal(2, User.shop.Boxes.Count);
    }

    [Fact]
    public void ExportThenImportGivesTheSameUserWithItsTimers()
    {
        LaunchToLobby();
        User.shop.GetBox(1).LockTime = DateTime.Now;
        User.shop.GetGoldProduct(1).ResetLockTime();
        User.eventPin100.ResetLockTime();
        User.eventRoulette.ResetLockTime();
        User.info.Gold = 777;
        // The exported string and a JSON snapshot are both taken before gold and the box lock are
        // changed, so SetCurData must undo both changes.
        string data = AppManager.Instance.GetCurData();
        string json = JsonConvert.SerializeObject(User);

        User.info.Gold = 1;
        User.shop.GetBox(1).LockTime = DateTime.MinValue;
        AppManager.Instance.SetCurData(data);

        Assert.Equal(json, JsonConvert.SerializeObject(User));
        // Each limit is one minute under a whole duration, which leaves room for the time spent
        // between setting the lock and reading it.
        Assert.True(User.shop.GetBox(1).GetTimeLeft() > TimeSpan.FromMinutes(239));
        Assert.True(User.shop.GetGoldProduct(1).GetTimeLeft() > TimeSpan.FromMinutes(59));
        Assert.True(User.eventPin100.GetLeftTime() > TimeSpan.FromMinutes(179));
        Assert.True(User.eventRoulette.GetLeftTime() > TimeSpan.FromMinutes(239));
        Assert.False(User.eventDaily.IsAvailableReceive());
        Assert.Contains("Guest | 1 | 777", Screen());
    }
}
