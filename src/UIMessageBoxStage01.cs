/*
 * Shows a dialog offering ways to get stage play points: a gold purchase, an ad, a second ad
 * option, and cancel. ShowView reloads the point counts and prices from TableManager common values
 * every time the dialog is shown. Create stores the four callbacks; each option handler clears
 * cancel, runs its own callback, then asks UIViewManager to remove the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxStage01 : UIView
{
    private System.Action OnType1Gold;
    private System.Action OnType1Ads;
    private System.Action OnType2Ads;
    private System.Action OnCancel;
    public Text message;
    public Text type1PlayPoint;
    public Text type2PlayPoint;
    public Text type1Price;
    public Text type2Price;

    public override void ShowView()
    {
        gameObject.SetActive(true);
        // Common values are cast to int before display, so a value of 5 shows "x5".
        type1PlayPoint.text = "x" + ((int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType1Count)).ToString();
        type2PlayPoint.text = "x" + ((int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType2Count)).ToString();
        // Prices go through UtilString.GetComma rather than a plain ToString.
        type1Price.text = UtilString.GetComma((int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType1Price));
        type2Price.text = UtilString.GetComma((int)SingletonMonoBehaviour<TableManager>.Instance.GetCommon(CommonId.StagePlayPointType2Price));
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs cancel if it is still set, then clears all four callbacks. Each button handler clears
    /// cancel first, so a chosen option or a tapped cancel is not followed by cancel again.
    /// </summary>
    public override void RemoveView()
    {
        if (OnCancel != null)
        {
            OnCancel.Invoke();
        }
        OnType1Gold = null;
        OnType1Ads = null;
        OnType2Ads = null;
        OnCancel = null;
    }

    public void OnOKClick()
    {
        OnCancel = null;
        if (OnType1Gold != null)
        {
            OnType1Gold.Invoke();
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    public void OnCancelClick()
    {
        // Cancel is copied to a local and the field is cleared before invoking, so the field is
        // already null by the time removal runs, even if the callback itself triggers removal.
        System.Action cancel = OnCancel;
        OnCancel = null;
        if (cancel != null)
        {
            cancel.Invoke();
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    public void OnAdClick()
    {
        OnCancel = null;
        if (OnType1Ads != null)
        {
            OnType1Ads.Invoke();
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    public void OnAdX5Click()
    {
        OnCancel = null;
        if (OnType2Ads != null)
        {
            OnType2Ads.Invoke();
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    /// <summary>
    /// The parameter order (gold, cancel, ad, second ad) differs from the field declaration order,
    /// so callers must pass arguments in this order.
    /// </summary>
    public void Create(string message, System.Action type1Gold, System.Action cancel, System.Action type1Ads, System.Action type2Ads)
    {
        OnType1Gold = type1Gold;
        OnCancel = cancel;
        OnType1Ads = type1Ads;
        OnType2Ads = type2Ads;
        this.message.text = message;
    }
}
