/*
 * Drives the lobby screen: it marks game modes as locked by user level, hides the start package
 * once owned, counts down the 100-pin and roulette timers every frame, and routes clicks to other
 * views, games or store flows. ShowView, On100PinClick and OnBattleClick apply the same level
 * tests, against pin100.GetLimitLevel() and the first MultiTable's limitLv, so a lock badge and a
 * refused click agree. Rewarded ads let the 100-pin mode start while its timer runs. Buying
 * package 2 grants its items and records ownership, which ShowView reads the next time it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UILobby : UIView
{
    public GameObject multiLockRoot = null;
    public UnityEngine.UI.Text multiLock = null;
    public GameObject pin100LeftTimeRoot = null;
    public GameObject pin100LeftTimeAdsRoot = null;
    public UnityEngine.UI.Text pin100LeftTime = null;
    public GameObject pin100LockRoot = null;
    public UnityEngine.UI.Text pin100Lock = null;
    public GameObject rouletteRoot = null;
    public GameObject rouletteLeftTimeRoot = null;
    public GameObject rouletteLeftTimeAdsRoot = null;
    public UnityEngine.UI.Text rouletteLeftTime = null;

    public DOTweenAnimation sideMenuAnim;
    /// <summary>
    /// Starts true, so the first ShowView plays the tween forward to the off state; SetSideMenu
    /// keeps this flag in step with the tween direction.
    /// </summary>
    bool m_SideMenuOn = true;

    public UINativeAds nativeAds;

    public GameObject startPackage;

    public override void ShowView()
    {
        gameObject.SetActive(true);
        UIViewManager.Instance.Top.gameObject.SetActive(true);
        // Each showing returns the side menu to off; nothing plays if it is already off.
        SetSideMenu(false);

        User user = AppManager.Instance.User;
        EventPin100 pin100 = AppManager.Instance.User.eventPin100;
        // Example: with a limit level of 5 and user level 3, the lock badge shows "Lv 5"; at level
        // 5 or above the badge is hidden.
        if(user.info.Level < pin100.GetLimitLevel())
        {
            pin100LockRoot.SetActive(true);
            pin100Lock.text = "Lv " + pin100.GetLimitLevel().ToString();
        }
        else
        {
            pin100LockRoot.SetActive(false);
        }

        MultiTable multi = TableManager.Instance.GetMultiFirst();
        // If there is no first multi row, the lock badge keeps its previous state.
        if(multi != null)
        {
            if(user.info.Level < multi.limitLv)
            {
                multiLockRoot.SetActive(true);
                multiLock.text = "Lv " + multi.limitLv.ToString();
            }
            else
            {
                multiLockRoot.SetActive(false);
            }
        }

        // Package 2 is the one bought in OnStartPackageClick; once it is owned, its button is
        // hidden.
        if(user.history.IsOwnPackage(2) == true)
        {
            startPackage.SetActive(false);
        }
        else
        {
            startPackage.SetActive(true);
        }

        // The native ad is turned back on here because HideTransparentView only turns it off.
        nativeAds.gameObject.SetActive(true);
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the lobby active and hides only the native ad object; ShowView is what re-enables it.
    /// </summary>
    public override void HideTransparentView()
    {
        nativeAds.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only on a change of state, so repeated calls with the same value never restart the
    /// tween. Playing backwards turns the menu on and playing forward turns it off.
    /// </summary>
    void SetSideMenu(bool on)
    {
        if(on == true)
        {
            if(m_SideMenuOn == false)
            {
                sideMenuAnim.DOPlayBackwards();
                m_SideMenuOn = true;
            }
        }
        else
        {
            if(m_SideMenuOn == true)
            {
                sideMenuAnim.DOPlayForward();
                m_SideMenuOn = false;
            }
        }
    }

    public void OnSideMenuClick()
    {
        SetSideMenu(!m_SideMenuOn);
    }

    public void OnBattleClick()
    {
        MultiTable multi = TableManager.Instance.GetMultiFirst();
        // With no multi row the click does nothing. Below limitLv a message box opens with an
        // empty OK action, so pressing OK only dismisses the box.
        if(multi != null)
        {
            User user = AppManager.Instance.User;
            if(user.info.Level >= multi.limitLv)
            {
                UIViewManager.Instance.PushView(typeof(UIMultiRooms));
            }
            else
            {
                System.Action okAction = () =>
                {
                };
                UIViewManager.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(296), okAction);
            }
        }
    }

    public void OnStageClick()
    {
        UIViewManager.Instance.PushView(typeof(UIStageList));
    }

    public void OnTwoPlayerClick()
    {
        AppManager.Instance.GameStart(GameType.TwoPlayer, -1);
    }

    public void On100PinClick()
    {
        User user = AppManager.Instance.User;
        EventPin100 pin100 = AppManager.Instance.User.eventPin100;

        // Once the level is high enough there are three outcomes. An expired timer (TotalSeconds
        // at or below zero) starts the mode at once. A running timer with ads left requires a
        // completed rewarded video first. Otherwise a notice shows. Example: 4 minutes left and
        // IsLeftAd true takes the ad path.
        if(user.info.Level < pin100.GetLimitLevel())
        {
            System.Action okAction = () =>
            {
            };
            UIViewManager.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(296), okAction);
        }
        else
        {
            System.TimeSpan leftTime = pin100.GetLeftTime();
            if(leftTime.TotalSeconds <= 0.0f)
            {
                AppManager.Instance.GameStart(GameType.Pin100, -1);
            }
            else if(pin100.IsLeftAd() == true)
            {
                if(AdMobManager.Instance.IsRewardVideoLoaded() == true)
                {
                    AdMobManager.Instance.ShowRewardVideo(
                        (success) =>
                        {
                            if(success == true)
                            {
                                // The watched ad is counted in adShowCount and written to local
                                // data before GameStart is called.
                                pin100.adShowCount++;

                                AppManager.Instance.SaveLocalData();

                                AppManager.Instance.GameStart(GameType.Pin100, -1);
                            }
                            else
                            {
                                UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                            }
                        }, "lobby_pin100_lefttime");
                }
                else
                {
                    AdMobManager.Instance.ShowRewardVideoError();
                }
            }
            else
            {
                UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(282));
            }
        }
    }

    public void OnRankingClick()
    {
        UIViewManager.Instance.PushView(typeof(UIRanking));
    }

    public void OnRulletClick()
    {
        UIViewManager.Instance.PushView(typeof(UILobbyRoulette));
    }

    public void OnEventDailyClick()
    {
        UIViewManager.Instance.PushView(typeof(UIEventDaily));
    }

    public void OnAchievementClick()
    {
        // When offline, the notice shows and no sign-in is tried. When not signed in, Login runs
        // first and the achievement list opens only if it succeeds.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(220));
            return;
        }

        if(GooglePlayManager.Instance.IsAuth)
        {
            GooglePlayManager.Instance.ShowAchievement();
        }
        else
        {
            GooglePlayManager.Instance.Login((success) =>
            {
                if(success == true)
                {
                    GooglePlayManager.Instance.ShowAchievement();
                }
                else
                {
                    UIViewManager.Instance.Common.ShowTextNotice("GooglePlay login fail");
                }
            });
        }
    }

    public void OnLeaderboardClick()
    {
        // Same flow as OnAchievementClick, ending in the leaderboard instead.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(220));
            return;
        }

        if(GooglePlayManager.Instance.IsAuth)
        {
            GooglePlayManager.Instance.ShowLeaderboard();
        }
        else
        {
            GooglePlayManager.Instance.Login((success) =>
            {
                if(success == true)
                {
                    GooglePlayManager.Instance.ShowLeaderboard();
                }
                else
                {
                    UIViewManager.Instance.Common.ShowTextNotice("GooglePlay login fail");
                }
            });
        }
    }

    public void OnMoreGamesClick()
    {
        // Hands the store page address to the operating system, which opens it outside the app.
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    /// <summary>
    /// Runs every frame while the lobby object is active, so both countdown labels stay current.
    /// </summary>
    void Update()
    {
        UpdatePin100();
        UpdateRoulette();
    }

    void UpdatePin100()
    {
        EventPin100 pin100 = AppManager.Instance.User.eventPin100;
        System.TimeSpan leftTime = pin100.GetLeftTime();
        if(leftTime.TotalSeconds > 0.0f)
        {
            // Each part is padded to two digits, so 1 h 5 min 9 s shows as 01:05:09. Hours is the
            // TimeSpan component from 0 to 23, not the total hours.
            pin100LeftTime.text = string.Format("{0:00}:{1:00}:{2:00}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
            pin100LeftTimeRoot.SetActive(true);
            // The ad marker shows only while the timer runs and ads remain, matching the ad path
            // in On100PinClick.
            if(pin100.IsLeftAd() == true)
            {
                pin100LeftTimeAdsRoot.SetActive(true);
            }
            else
            {
                pin100LeftTimeAdsRoot.SetActive(false);
            }
        }
        else
        {
            pin100LeftTimeRoot.SetActive(false);
        }
    }

    void UpdateRoulette()
    {
        EventRoulette roulette = AppManager.Instance.User.eventRoulette;
        System.TimeSpan leftTime = roulette.GetLeftTime();
        // Read once per frame before the timer test; the ad marker follows it only while time
        // remains.
        bool adOn = roulette.IsLeftAd();
        if(leftTime.TotalSeconds > 0.0f)
        {
            rouletteLeftTime.text = string.Format("{0:00}:{1:00}:{2:00}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
            rouletteLeftTimeRoot.SetActive(true);
            if(adOn == true)
            {
                rouletteLeftTimeAdsRoot.SetActive(true);
            }
            else
            {
                rouletteLeftTimeAdsRoot.SetActive(false);
            }
        }
        else
        {
            rouletteLeftTimeRoot.SetActive(false);
        }
    }

    public void OnStartPackageClick()
    {
        // package_id 2 is passed to UIShopPackage through PushView, and the same id is used to
        // look up the table row when buying.
        Dictionary<string, object> pars = new Dictionary<string, object>();
        pars.Add("package_id", 2);
        System.Action okAction = () =>
        {
            PackageTable startPackageTable = TableManager.Instance.GetPackage(2);
            // The purchase runs only when the package view calls okAction; cancelAction is empty.
            // Nothing is granted when success is false.
            InAppManager.Instance.BuyProduct(startPackageTable.google_Id, (success, inappId, reason) =>
            {
                if(success == true)
                {
                    List<PackageTable.Item> receiveItems = startPackageTable.GetReceiveItems();
                    User user = AppManager.Instance.User;
                    // Each item is granted by type. Gold adds to the balance and updates the top
                    // bar, items with a link_Id other than -1 go to the inventory, hearts add to
                    // stagePlay.playPoint, and RemoveAds records package 1 as owned. Other types
                    // are skipped. Example: Gold 1000 plus Heart 5 adds 1000 gold and 5 play
                    // points.
                    for(int i = 0; i < receiveItems.Count; ++i)
                    {
                        if(receiveItems[i].receiveType == ItemType.Gold)
                        {
                            user.info.Gold += receiveItems[i].count;
                            UIViewManager.Instance.Top.SetGold(user.info.Gold, false);
                        }
                        else if(receiveItems[i].receiveType == ItemType.Item)
                        {
                            if(receiveItems[i].link_Id != -1)
                            {
                                user.inventory.AddItem(receiveItems[i].link_Id, receiveItems[i].count);
                            }
                        }
                        else if(receiveItems[i].receiveType == ItemType.Heart)
                        {
                            user.stagePlay.playPoint += receiveItems[i].count;
                        }
                        else if(receiveItems[i].receiveType == ItemType.RemoveAds)
                        {
                            user.history.AddOwnPackage(1);
                        }
                    }

                    // Recording package 2 hides the start package button on the next ShowView.
                    // Data is saved once, after every item has been added.
                    user.history.AddOwnPackage(2);

                    AppManager.Instance.SaveLocalData();

                    UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(22, new object[] { InAppManager.Instance.GetTitle(startPackageTable.google_Id) }));
                }
            });
        };
        System.Action cancelAction = () =>
        {
        };
        UIShopPackage package = (UIShopPackage)UIViewManager.Instance.PushView(typeof(UIShopPackage), pars);
        package.Create(okAction, cancelAction);
    }
}
