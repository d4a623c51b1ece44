/*
 * Drives the in-game screen for a two-player match. It forwards user, score, frame and turn data
 * to the score panel, updates the pins, and toggles per-player timers, toasts and the item-change
 * entry. ShowView hides the manager's shared top bar and both toasts. Init must run before any
 * timer method, because it caches the two timers from top. Item change opens UIEquipInGame and
 * raises OnItemChanged when that view returns "change" as true; cancelling first asks for
 * confirmation and then raises OnCancecl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMultiPlay : UIView
{
    public UIMultiTop top;
    public UIMultiPlayScore score;
    public UIPin pin;
    public GameObject toastTop;
    public GameObject toastWarningOpponetTurn;
    public GameObject itemChange;
    
    private UIGameTimer m_MeTimer;
    private UIGameTimer m_OpponetTimer;
    public Action OnItemChanged;
    public Action OnCancecl;

    public override void ShowView()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(false);
        gameObject.SetActive(true);
        toastTop.SetActive(false);
        toastWarningOpponetTurn.SetActive(false);
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }
        
    /// <summary>
    /// Caches the timer references used by ShowTimer, SetMeTimer and SetOpponetTimer, so calling
    /// those before Init dereferences null fields. The screen starts with both timers and the
    /// item-change button hidden.
    /// </summary>
    public void Init(int frameCount)
    {
        score.Init(frameCount);
        InitPins();
        top.gameObject.SetActive(true);
        m_MeTimer = top.me.timer;
        m_OpponetTimer = top.opponet.timer;
        itemChange.SetActive(false);
        m_MeTimer.gameObject.SetActive(false);
        m_OpponetTimer.gameObject.SetActive(false);
    }

    public void InitPins()
    {
        pin.Init();
    }

    public void SetPins(IList<int> remainPinNumbers, int knockDownCount)
    {
        pin.SetRemainPins(remainPinNumbers);
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDownPIns(knockDownCount);
    }

    public void SetMe(UserInfo userInfo)
    {
        score.SetMe(userInfo);
    }

    public void SetMeScore(BowlingScore score)
    {
        this.score.SetMeScore(score);
    }

    public void SetOpponet(UserInfo userInfo)
    {
        score.SetOpponet(userInfo);
    }

    public void SetOpponetScore(BowlingScore score)
    {
        this.score.SetOpponetScore(score);
    }

    /// <summary>
    /// If allShow is false, both timers are hidden. If it is true, only the own timer is shown when
    /// isMe is true, otherwise only the opponent's. With no arguments, the own timer is shown.
    /// </summary>
    public void ShowTimer(bool allShow = true, bool isMe = true)
    {
        if (allShow)
        {
            if (isMe)
            {
                m_MeTimer.gameObject.SetActive(true);
                m_OpponetTimer.gameObject.SetActive(false);
            }
            else
            {
                m_MeTimer.gameObject.SetActive(false);
                m_OpponetTimer.gameObject.SetActive(true);
            }
        }
        else
        {
            m_MeTimer.gameObject.SetActive(false);
            m_OpponetTimer.gameObject.SetActive(false);
        }
    }
    
    public void SetMeTimer(float remainTime, float maxTime)
    {
        m_MeTimer.Set(remainTime, maxTime);
    }

    public void SetOpponetTimer(float remainTime, float maxTime)
    {
        m_OpponetTimer.Set(remainTime, maxTime);
    }
    
    public void SetCurFrame(int frameNum)
    {
        score.SetCurFrame(frameNum);
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowFrameNotice(frameNum.ToString());
    }

    /// <summary>
    /// The turn markers are exclusive: marking this player hides the opponent's marker, and
    /// SetTurnOpponet does the reverse.
    /// </summary>
    public void SetTurnMe(int frameNum)
    {
        score.SetMeTurn(frameNum);
        top.me.turn.SetActive(true);
        top.opponet.turn.SetActive(false);
    }

    public void SetTurnOpponet(int frameNum)
    {
        score.SetOpponetTurn(frameNum);
        top.me.turn.SetActive(false);
        top.opponet.turn.SetActive(true);
    }

    public void ShowToastTop(string message)
    {
        // The coroutine runs on UIViewManager rather than this component, so it keeps going, and
        // still hides the toast after 2 seconds, even if this view is deactivated.
        SingletonMonoBehaviour<UIViewManager>.Instance.StartCoroutine(CoShowToastTop(message));
    }
    
    private IEnumerator CoShowToastTop(string message)
    {
        toastTop.gameObject.SetActive(true);
        Text text01 = UtilFind.GetComponentInChildren<Text>(toastTop, "Message");
        text01.text = message;
        yield return new WaitForSeconds(2.0f);
        toastTop.gameObject.SetActive(false);
        yield return null;
    }
    
    public void ShowToastWarningOpponetTurn(Vector3 pos)
    {
        // This coroutine runs on this component, so deactivating the view stops it partway.
        StartCoroutine(CoShowToastWarningOpponetTurn(pos));
    }
    
    private IEnumerator CoShowToastWarningOpponetTurn(Vector3 pos)
    {
        toastWarningOpponetTurn.gameObject.SetActive(true);
        Text text01 = UtilFind.GetComponentInChildren<Text>(toastWarningOpponetTurn, "Message");
        text01.text = UtilLocal.Get(118);
        yield return new WaitForSeconds(0.5f);
        toastWarningOpponetTurn.gameObject.SetActive(false);
        yield return null;
    }

    public void OnCancelClick()
    {
        // OK reads OnCancecl when pressed, not when the box opens, so a later assignment is still
        // honoured. Cancel only closes the box.
        Action OK = () => { if(OnCancecl != null) OnCancecl.Invoke(); };
        Action Cancel = () => { };
        SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(127), UtilLocal.Get(53), OK, Cancel);
    }

    public void OnItemChangeClick()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIEquipInGame), null, OnReturnCallback);
    }

    /// <summary>
    /// ContainsKey requires message to be non-null. The handler fires only when the "change" key is
    /// present and its value, cast to bool, is true; a non-bool value makes the cast throw.
    /// </summary>
    private void OnReturnCallback(Dictionary<string, object> message)
    {
        if (message.ContainsKey("change"))
        {
            if ((bool)message["change"])
            {
                if (OnItemChanged != null)
                {
                    OnItemChanged.Invoke();
                }
            }
        }
    }

    public void SetActiveItemChange(bool value)
    {
        itemChange.SetActive(value);

        // Hiding the entry also removes any open UIMessageBoxEquip01, UIMessageBoxEquip02 and
        // UIEquipInGame views found through the manager. Each lookup is null-checked, so absent
        // views are skipped.
        if (value == false)
        {
            UIView view01 = SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIMessageBoxEquip01));
            if (view01 != null)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(view01);
            }
            
            UIView view02 = SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIMessageBoxEquip02));
            if (view02 != null)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(view02);
            }
            
            UIView view = SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIEquipInGame));
            if (view != null)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(view);
            }
        }
    }
}
