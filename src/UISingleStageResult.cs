/*
 * Shows the outcome of a single-player stage and handles the player's next choice. SetResult
 * stores the stage row and compares the total score with the stage manager's goal. A win on the
 * player's furthest unlocked stage grants gold and exp, unlocks the next stage, may raise the
 * level, and saves. Coroutines then reveal the steps on timers: the top bar refresh, an optional
 * level-up popup whose close resumes the flow, and finally the success or fail buttons and the
 * game manager's result call. Retry and next stage each spend one play point, and when none remain
 * a box offers refills by gold or reward video.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISingleStageResult : UIView
{
    public UnityEngine.UI.Text gameType;
    public UnityEngine.UI.Text tryResult;
    public UnityEngine.UI.Text stageNum;
    public UnityEngine.UI.Text meScore;
    public UnityEngine.UI.Text goalScore;
    public UnityEngine.UI.Text rewardGold;
    public UnityEngine.UI.Text rewardExp;
    public GameObject failButtonRoot;
    public GameObject successButtonRoot;
    public GameObject nextButton;

    /// <summary>
    /// Set only by SetResult. BuyPlayPointAndGo and CoEndStep read its id, so SetResult must run
    /// before either is used.
    /// </summary>
    private StageTable m_StageTable;
    /// <summary>
    /// Reset to false in ShowView and set at the start of CoShowStep. CoEndStep passes it to
    /// GameManager.GameResultEnd.
    /// </summary>
    private bool m_Success;

    public override void ShowView()
    {
        this.gameObject.SetActive(true);
        // The simple top bar is shown while the result is up; RemoveView switches it back to
        // Detail.
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetActive(UITop.Show.Simple);
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        // Filled with false here, and called again with true in CoShowStep once rewards have been
        // applied.
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(user, false);
        this.m_Success = false;
    }

    public override void HideView()
    {
        this.gameObject.SetActive(false);
    }

    public override void RemoveView()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetActive(UITop.Show.Detail);
    }

    public void OnGotoLobby()
    {
        // Clears all views, selects the lobby tab and leaves the stage list on the stack before
        // returning to the lobby.
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Lobby);
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIStageList), null);
        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
    }

    public void OnRetryClick()
    {
        BuyPlayPointAndGo(0);
    }

    public void OnNextStageClick()
    {
        BuyPlayPointAndGo(1);
    }

    /// <summary>
    /// playType 0 replays the same stage and 1 starts the stage whose id is one higher. Every
    /// payment path below ends in the same branch.
    /// </summary>
    private void BuyPlayPointAndGo(int playType)
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        // With at least one point, the point is spent and saved before the game restarts or the
        // next stage starts.
        if (user.stagePlay.playPoint >= 1)
        {
            user.stagePlay.playPoint -= 1;
            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

            if (playType == 0)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                SingletonMonoBehaviour<GameManager>.Instance.GameRestart();
            }
            else if (playType == 1)
            {
                // The current game is torn down before the next stage starts; for example, after
                // stage 7 this starts stage 8.
                SingletonMonoBehaviour<GameManager>.Instance.GameDestroy();
                SingletonMonoBehaviour<GameManager>.Instance.GameStart(GameType.Stage, m_StageTable.id + 1);
            }
        }
        else
        {
            // With no points left, four callbacks are built for the refill box. The gold price for
            // refill type 1 is read once, here.
            int playPointPrice = (int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType1Price);
            // Gold refill: the price is paid and the table's refill count added, then one point is
            // spent on this play. For example, with 0 points and a refill count of 5, the player
            // ends with 4.
            System.Action type1Gold = () =>
            {
                if (user.info.Gold >= playPointPrice)
                {
                    // 코인 차감.
                    int refillCount = (int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType1Count);
                    user.info.Gold -= playPointPrice;
                    user.stagePlay.playPoint += refillCount;
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

                    // 플레이 코인 1감소.
                    user.stagePlay.playPoint -= 1;
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

                    if (playType == 0)
                    {
                        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                        SingletonMonoBehaviour<GameManager>.Instance.GameRestart();
                    }
                    else if (playType == 1)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.GameDestroy();
                        SingletonMonoBehaviour<GameManager>.Instance.GameStart(GameType.Stage, m_StageTable.id + 1);
                    }
                }
                else
                {
                    // Without enough gold, the gold message box opens; its OK clears the views,
                    // selects the shop tab and returns to the lobby.
                    System.Action moveShop = () =>
                    {
                        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
                        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                    };

                    System.Action cancelShop = () =>
                    {
                    };
                    SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(moveShop, cancelShop);
                }
            };

            System.Action cancel = () =>
            {
            };

            // Ad refill: costs no gold. The refill is added only when the reward video reports
            // success. A failed video shows a text notice, and an unloaded video shows the ad
            // error.
            System.Action type1Ads = () =>
            {
                if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
                {
                    SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((bool success) =>
                    {
                        if (success)
                        {
                            int refillCount = (int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType1Count);
                            user.stagePlay.playPoint += refillCount;
                            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

                            // 플레이 코인 1감소.
                            user.stagePlay.playPoint -= 1;
                            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

                            if (playType == 0)
                            {
                                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                                SingletonMonoBehaviour<GameManager>.Instance.GameRestart();
                            }
                            else if (playType == 1)
                            {
                                SingletonMonoBehaviour<GameManager>.Instance.GameDestroy();
                                SingletonMonoBehaviour<GameManager>.Instance.GameStart(GameType.Stage, m_StageTable.id + 1);
                            }
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                        }
                    }, "game_stage_retry_fill_type1");
                }
                else
                {
                    SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
                }
            };

            System.Action type2Ads = () =>
            {
                // Type 2 needs both gold and a watched video. The price is read when this option
                // is picked, and gold is checked before the video plays.
                int type2Price = (int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType2Price);
                if (user.info.Gold >= type2Price)
                {
                    if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
                    {
                        SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((bool success) =>
                        {
                            if (success)
                            {
                                // 코인 차감.
                                int refillCount = (int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType2Count);
                                // Gold is charged only after the video succeeds, so a failed or
                                // skipped video costs nothing.
                                user.info.Gold -= type2Price;
                                user.stagePlay.playPoint += refillCount;

                                // 플레이 코인 1감소.
                                user.stagePlay.playPoint -= 1;
                                SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

                                if (playType == 0)
                                {
                                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                                    SingletonMonoBehaviour<GameManager>.Instance.GameRestart();
                                }
                                else if (playType == 1)
                                {
                                    SingletonMonoBehaviour<GameManager>.Instance.GameDestroy();
                                    SingletonMonoBehaviour<GameManager>.Instance.GameStart(GameType.Stage, m_StageTable.id + 1);
                                }
                            }
                            else
                            {
                                SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                            }
                        }, "game_stage_retry_fill_type2");
                    }
                    else
                    {
                        SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
                    }
                }
                else
                {
                    System.Action moveShop = () =>
                    {
                        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
                        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                    };

                    System.Action cancelShop = () =>
                    {
                    };
                    SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(moveShop, cancelShop);
                }
            };

            // PushView's result is cast to the refill box type, which then gets its text and the
            // four callbacks built above.
            UIMessageBoxStage01 ui = (UIMessageBoxStage01)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxStage01), null);
            ui.Create(UtilLocal.Get(242, UtilLocal.Get(273)), type1Gold, cancel, type1Ads, type2Ads);
        }

    }

    /// <summary>
    /// The entry point after a stage ends. It stores the stage row for later steps and starts the
    /// reward and reveal sequence.
    /// </summary>
    public void SetResult(BowlingScore meScore, StageTable stageTable)
    {
        this.m_StageTable = stageTable;
        this.stageNum.text = this.m_StageTable.id.ToString();
        SaveStep(meScore);
    }

    private void SaveStep(BowlingScore meScore)
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        // The stage row is fetched again by id; the reward amounts come from this copy.
        StageTable table = SingletonMonoBehaviour<TableManager>.Instance.GetStage(this.m_StageTable.id);
        // Both reward labels start at zero, so the paths without a reward show 0.
        rewardExp.text = "0";
        rewardGold.text = "0";
        this.meScore.text = meScore.TotalScore.ToString();
        int goalScore = SingletonMonoBehaviour<Stage.StageManager>.Instance.curStageData.goalTotalScore;
        this.goalScore.text = goalScore.ToString();

        failButtonRoot.SetActive(false);
        successButtonRoot.SetActive(false);

        // A total equal to the goal counts as a win; for example, 150 against a goal of 150
        // succeeds.
        if (meScore.TotalScore >= SingletonMonoBehaviour<Stage.StageManager>.Instance.curStageData.goalTotalScore)
        {
            tryResult.text = UtilLocal.Get(274);

            // 마지막 스테이지 클리어 했으면 보상 없음.
            if (user.stagePlay.playStage == this.m_StageTable.id)
            {
                int exp = table.rewardExp;
                // The gold bonus adds the floored product of base gold and GetGoldUp; for example,
                // 100 with 0.25 gives 125.
                int gold = table.rewardGold + Mathf.FloorToInt(table.rewardGold * user.inventory.GetGoldUp());
                rewardExp.text = UtilString.GetComma(exp);
                rewardGold.text = UtilString.GetComma(gold);

                // playStage moves to the next id whenever it does not exceed the max stage from
                // the table.
                if (user.stagePlay.playStage <= SingletonMonoBehaviour<TableManager>.Instance.GetMaxStage())
                {
                    user.stagePlay.playStage = (table.id + 1);
                }

                user.info.Gold += gold;
                user.info.Exp += exp;
                bool isLevelUp = false;
                LevelTable levelNow = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
                LevelTable levelNext = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level + 1);
                // When a next level exists, at most one level is gained per result. Extra exp
                // carries over: with a need of 100 and 130 exp, the level rises by one and exp
                // becomes 30. At the top level, exp is capped at the current need.
                if (levelNext != null)
                {
                    levelNow = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
                    if (user.info.Exp >= levelNow.NeedExp)
                    {
                        user.info.Exp -= levelNow.NeedExp;
                        user.info.Level += 1;
                        isLevelUp = true;
                    }
                }
                else
                {
                    levelNow = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
                    if (user.info.Exp >= levelNow.NeedExp)
                    {
                        user.info.Exp = levelNow.NeedExp;
                    }
                }

                // All reward changes are saved once, before the timed reveal starts.
                SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                StartCoroutine(CoShowStep(true, true, isLevelUp));
            }
            else
            {
                StartCoroutine(CoShowStep(true, false, false));
            }
        }
        else
        {
            tryResult.text = UtilLocal.Get(275);
            StartCoroutine(CoShowStep(false, false, false));
        }
    }

    /// <summary>
    /// Waits 3 seconds. If a reward was given, it refreshes the top bar and waits 2 more seconds.
    /// On a level-up it plays the effect, waits 2 seconds and pushes the reward view, whose close
    /// handler continues the flow. Otherwise it goes straight to CoEndStep.
    /// </summary>
    private IEnumerator CoShowStep(bool success, bool isReceiveReward, bool isLevelUp)
    {
        this.m_Success = success;
        yield return new WaitForSeconds(3.0f);

        if (isReceiveReward)
        {
            User user = SingletonMonoBehaviour<AppManager>.Instance.User;
            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(user, true);
            yield return new WaitForSeconds(2.0f);
        }

        if (isLevelUp)
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowLevelUp();
            yield return new WaitForSeconds(2.0f);
            SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILevelUpReward), null, OnLevelUpClose);
        }
        else
        {
            StartCoroutine(CoEndStep(success));
        }

        yield return null;
    }

    /// <summary>
    /// Always passes true, because a level-up happens only on a win.
    /// </summary>
    private void OnLevelUpClose(Dictionary<string, object> message)
    {
        StartCoroutine(CoEndStep(true));
    }

    /// <summary>
    /// Shows the success or fail buttons, and hides Next on the max stage. After 1.5 seconds it
    /// reports m_Success to the game manager, then logs completion or failure for the stage id.
    /// </summary>
    private IEnumerator CoEndStep(bool success)
    {
        if (success)
        {
            successButtonRoot.SetActive(true);

            if (this.m_StageTable.id == SingletonMonoBehaviour<TableManager>.Instance.GetMaxStage())
            {
                this.nextButton.SetActive(false);
            }
            else
            {
                this.nextButton.SetActive(true);
            }
        }
        else
        {
            failButtonRoot.SetActive(true);
        }

        yield return new WaitForSeconds(1.5f);
        SingletonMonoBehaviour<GameManager>.Instance.GameResultEnd(this.m_Success);
        if (success)
        {
            UtilAnalytics.StageComplete(this.m_StageTable.id);
        }
        else
        {
            UtilAnalytics.StageFail(this.m_StageTable.id);
        }

        yield return null;
    }

    /// <summary>
    /// Escape on this view opens the same exit confirm as the play view's cancel, with different
    /// message text. If another view is in front, that view is popped instead.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // GetFrontView's type is compared exactly, so Escape is routed to this view only while
            // it is on top.
            if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView().GetType() == typeof(UISingleStageResult))
            {
                System.Action callbackOk = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                    if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay())
                    {
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby), null);
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIStageList), null);
                    }
                    else
                    {
                        SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayEnd);
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby), null);
                    }
                    SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                };

                System.Action callbackCancel = () => { };

                SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(76), callbackOk, callbackCancel);
            }
            else
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.BackView();
            }
        }
    }
}
