/*
 * Drives the on-screen display during a single-player stage. Showing the view hides the shared top
 * bar and fills the user panel from the app's current user. The pin and score methods pass updates
 * to the pin and score child widgets. Init must run with the frame count before any frame or score
 * update, so the score widget is set up and visible. Cancel opens a confirm box whose OK path
 * clears every view and returns to the lobby, with a separate branch when a tutorial is running.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISingleStagePlay : UIView
{
    public Text userName;
    public Image userImage;
    public Image flag;
    public Text level;
    public Image expGauage;

    public UIPin pin;
    public UISinglePlayScore score;

    public UIPlayStageGoal goal;
    public UIStageGoalNotice goalNotice;

    public override void InitView()
    {

    }

    public override void ShowView()
    {
        // The top bar stays hidden for the whole stage; UISingleStageResult.RemoveView later sets
        // it back to Detail mode.
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        SetUser(user);
    }

    public override void HideView()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets up the score widget for the given number of frames and makes it visible, so it must run
    /// before SetFrame or SetScore.
    /// </summary>
    public void Init(int totalFrame)
    {
        score.Init(totalFrame);
        score.SetActive(true);
    }

    public void OnCancelClick()
    {
        System.Action callbackOk = () =>
        {
            // Every view is removed first so the pushes below build a fresh stack. Outside a
            // tutorial that stack is the lobby with the stage list on top. In a tutorial only the
            // lobby is pushed, and the tutorial moves to PlayEnd.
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

        // Cancel only closes the box and play continues.
        System.Action callbackCancel = () =>
        {
        };

        SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(53), callbackOk, callbackCancel);
    }

    public void SetInitPins()
    {
        this.pin.Init();
    }

    public void SetRemainPins(List<int> pinNumbers)
    {
        this.pin.SetRemainPins(pinNumbers);
    }

    public void SetFrame(int frameNum)
    {
        score.SetFrame(frameNum);
    }

    public void ActiveScore(bool isActive)
    {
        score.SetActive(isActive);
    }

    public void SetScore(BowlingScore bowlingScore)
    {
        score.SetScore(bowlingScore);
    }

    public void SetName(string name)
    {
        this.userName.text = name;
    }

    public void SetLevel(long level)
    {
        this.level.text = level.ToString();
    }

    public void SetExp(long curExp, long needExp)
    {
        // Guards the division: with a zero requirement the gauge keeps its previous fill. For
        // example, 30 of 120 exp gives a fill of 0.25.
        if (needExp == 0)
            return;

        this.expGauage.fillAmount = curExp / (float)needExp;
    }

    public void SetUser(User user)
    {
        SetName(user.info.UserName);
        SetLevel(user.info.Level);

        LevelTable lt = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
        // If the level has no table row, the exp gauge is left unchanged. The name and level are
        // still set.
        if (lt != null)
        {
            SetExp(user.info.Exp, lt.NeedExp);
        }

        SingletonMonoBehaviour<ResourceManager>.Instance.RequestUserImage(this.userImage, user.info.Image);
    }
}
