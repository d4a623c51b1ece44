/*
 * Shows a generic notice dialog whose title, message, OK label and icon are set by Create along
 * with OK and cancel callbacks. Each click handler runs its callback at most once, clears it, and
 * asks UIViewManager to remove the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxNotice01 : UIView
{
    private System.Action OnOk;
    private System.Action OnCancel;
    public Image icon;
    public Text title;
    public Text okName;
    public Text message;

    public override void ShowView()
    {
        gameObject.SetActive(true);
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnOKClick()
    {
        if (OnOk != null)
        {
            OnOk.Invoke();
            OnOk = null;
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    public void OnCancelClick()
    {
        if (OnCancel != null)
        {
            OnCancel.Invoke();
            OnCancel = null;
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    /// <summary>
    /// Clears both callbacks without invoking either one, so closing the dialog without a click
    /// runs neither.
    /// </summary>
    public override void RemoveView()
    {
        OnOk = null;
        OnCancel = null;
    }

    public void Create(string title, string message, string okName, Sprite icon, System.Action ok, System.Action cancel)
    {
        this.title.text = title;
        this.message.text = message;
        this.okName.text = okName;
        this.icon.sprite = icon;
        OnOk = ok;
        OnCancel = cancel;
    }
}
