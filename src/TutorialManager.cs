using UnityEngine;

/// <summary>
/// The guided first play (stage 1) and the shop step after it. The state only moves forward and
/// is saved with the user; each step shows its text notice.
/// </summary>
public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
{
    public enum State
    {
        None,
        PlayWelcome,
        PlayMoveXBall,
        PlayRollBallNotice,
        PlaySelectSpin,
        PlaySpinNoticeCheck,
        PlaySpinNotice,
        PlayCompleteNotice,
        PlayEnd,
        ShopNoticeEnd,
        TutorialEnd,
    }

    /// <summary>
    /// Text ids: 400 + state for the step notices, and the free box hint.
    /// </summary>
    private const int NOTICE_TEXT_ID = 400;
    private const int OPEN_BOX_TEXT_ID = 411;

    /// <summary>
    /// A play cut off by closing the app ends the tutorial, as leaving the stage does.
    /// </summary>
    public override void Init()
    {
        State state = GetState();
        if (state > State.None && state < State.PlayEnd)
        {
            SingletonMonoBehaviour<AppManager>.Instance.User.tutorialState = (int)State.PlayEnd;
        }
    }

    //-----------------------------------------------------------------------
    public State GetState()
    {
        return (State)SingletonMonoBehaviour<AppManager>.Instance.User.tutorialState;
    }

    /// <summary>
    /// A new player goes straight into stage 1; returns true when it started.
    /// </summary>
    public bool CheckPlay()
    {
        if (GetState() == State.None)
        {
            SingletonMonoBehaviour<AppManager>.Instance.GameStart(GameType.Stage, 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True until the play part has ended, including before it started.
    /// </summary>
    public bool IsPlay()
    {
        return GetState() < State.PlayEnd;
    }

    /// <summary>
    /// True once the free box was clicked in the tutorial's shop step; leaving the shop then
    /// ends the tutorial.
    /// </summary>
    public bool IsShop()
    {
        return GetState() == State.ShopNoticeEnd;
    }

    //-----------------------------------------------------------------------
    public void CheckOpenBox()
    {
        State state = GetState();
        if (state >= State.PlayEnd && state < State.ShopNoticeEnd)
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(OPEN_BOX_TEXT_ID));
        }
    }

    /// <summary>
    /// Moves forward only. The welcome step leads to sideways aiming 2 s later, and the spin step
    /// waits at once for the spin check, which has no notice of its own.
    /// </summary>
    public void ChangeState(State state)
    {
        if (state <= GetState())
        {
            return;
        }

        State saved = state == State.PlaySelectSpin ? State.PlaySpinNoticeCheck : state;
        SingletonMonoBehaviour<AppManager>.Instance.User.tutorialState = (int)saved;
        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(NOTICE_TEXT_ID + (int)state));

        if (state == State.PlayWelcome)
        {
            Invoke("ChangeMoveXBall", 2f);
        }
    }

    //-----------------------------------------------------------------------
    private void ChangeMoveXBall()
    {
        ChangeState(State.PlayMoveXBall);
    }
}
