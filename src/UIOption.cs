/*
 * Keeps the push toggle and the spin-type toggles in step with the user's saved Option, and writes
 * and saves local data only when a value actually changes. InitView wires the toggles once.
 * ShowView then passes the stored values back through the same handlers, so the toggles show the
 * saved state without causing a save. A spin toggle reports only being turned on, and
 * OnSpinTypeClick then sets every other toggle off.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The options: reminders on or off and the spin control, saved on every change.
/// </summary>
public class UIOption : UIView
{
    public Toggle push;
    // One toggle per Option.SpinType, in the enum's order.
    public List<Toggle> spinTypes;

    //-----------------------------------------------------------------------
    public override void InitView()
    {
        push.onValueChanged.AddListener(OnPushChanged);
        for (int i = 0; i < spinTypes.Count; i++)
        {
            // The index is copied on each pass so each listener keeps its own value rather than
            // sharing the loop variable.
            int type = i;
            spinTypes[i].onValueChanged.AddListener((on) =>
            {
                // Only turning on acts. OnSpinTypeClick turns the other toggles off, which fires
                // this listener with false, and that is ignored, so the calls do not loop back.
                if (on)
                {
                    OnSpinTypeClick(type);
                }
            });
        }
    }

    //-----------------------------------------------------------------------
    public override void ShowView()
    {
        gameObject.SetActive(true);
        Option option = SingletonMonoBehaviour<AppManager>.Instance.User.option;
        OnPushChanged(option.pushEnable);
        OnSpinTypeClick((int)option.spinType);
    }

    //-----------------------------------------------------------------------
    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    //-----------------------------------------------------------------------
    public void OnPushChanged(bool on)
    {
        Option option = SingletonMonoBehaviour<AppManager>.Instance.User.option;
        // Comparing first keeps ShowView, which passes in the stored value, from saving. Setting
        // isOn below may fire the listener again with the same value, and that changes nothing.
        if (option.pushEnable != on)
        {
            option.pushEnable = on;
            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
        }
        push.isOn = on;
    }

    /// <summary>
    /// type is an Option.SpinType value; its toggle turns on and the others off.
    /// </summary>
    public void OnSpinTypeClick(int type)
    {
        Option option = SingletonMonoBehaviour<AppManager>.Instance.User.option;
        if (option.spinType != (Option.SpinType)type)
        {
            option.spinType = (Option.SpinType)type;
            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
        }
        for (int i = 0; i < spinTypes.Count; i++)
        {
            // For example, type 2 with three toggles leaves only spinTypes[2] on.
            spinTypes[i].isOn = i == type;
        }
    }

    //-----------------------------------------------------------------------
    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }
}
