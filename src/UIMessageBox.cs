/*
 * Shows a modal prompt whose layout is chosen by the Create call: two buttons, one button, or two
 * buttons plus a gold ad button. The button handlers and the RemoveView override share the OnOk
 * and OnCancel fields, so whichever path closes the box decides which callback runs. The ad button
 * pays a random amount from gold product 1. While that product's timer runs it pays after a
 * rewarded video, and once the timer expires it pays directly. Update keeps the ad button's label
 * in step with that timer every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generic message box with a one-button, two-button or buy-gold layout. The callbacks are cleared
/// before one is called, so each runs at most once.
/// </summary>
public class UIMessageBox : UIView {
    System.Action OnOk;
    System.Action OnCancel;

    public Text title;
    public Text message;

    public GameObject twoButtonRoot;
    public Text twoButtonOkTitle;
    public Text twoButtonCancelTitle;
    public GameObject oneButtonRoot;
    public Text oneButtonOkTitle;

    public GameObject adButtonRoot;
    public Text adButtonTitle;
    public GameObject adIcon;
    public ParticleMoveTarget goldMoveTarget;

    public override void ShowView()
    {
        twoButtonOkTitle.text = UtilLocal.Get(14);
        twoButtonCancelTitle.text = UtilLocal.Get(15);
        oneButtonOkTitle.text = UtilLocal.Get(14);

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
            System.Action ok = OnOk;
            // Both are cleared first so that a RemoveView call, from ok itself or below, runs
            // neither of them again.
            OnOk = null;
            OnCancel = null;
            ok();
        }
        UIViewManager.Instance.RemoveView(this);
    }

    public void OnCancelClick()
    {
        if (OnCancel != null)
        {
            System.Action cancel = OnCancel;
            OnOk = null;
            OnCancel = null;
            cancel();
        }
        UIViewManager.Instance.RemoveView(this);
    }

    public void OnAdGoldClick()
    {
        // Clearing both callbacks before removal means closing the box runs neither of them. The
        // gold flow below continues after the box is gone, using the captured user and product.
        OnOk = null;
        OnCancel = null;
        UIViewManager.Instance.RemoveView(this);

        User user = AppManager.Instance.User;
        GoldProduct product = user.shop.GetGoldProduct(1);
        if(product != null)
        {
            // Time left on the product's timer means an ad is needed. Once it reaches zero the
            // gold is free, and ResetLockTime starts the timer again.
            if(product.GetTimeLeft().TotalSeconds > 0.0f)
            {
                if(AdMobManager.Instance.IsRewardVideoLoaded() == true)
                {
                    AdMobManager.Instance.ShowRewardVideo((success) =>
                    {
                        if(success == true)
                        {
                            // give reward
                            if(product.goldProductTable.receiveType1 == ItemType.Gold)
                            {
                                // The int overload of Random excludes its maximum, hence the + 1. With
                                // min 10 and max 20 the reward is 10 to 20.
                                int reward = UnityEngine.Random.RandomRange(product.goldProductTable.minCount1, product.goldProductTable.maxCount1 + 1);
                                user.info.Gold += reward;
                                AppManager.Instance.SaveLocalData();
                                UIViewManager.Instance.Top.SetGold(user.info.Gold);
                                UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(22, new object[] { reward.ToString() + " " + UtilLocal.Get(6) }));
                            }
                        }
                        else
                        {
                            UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                        }
                    }, "messagebox_gold");
                }
                else
                {
                    AdMobManager.Instance.ShowRewardVideoError();
                }
            }
            else
            {
                // For example, min 10 and max 20 pay 10 to 20 gold. The timer is restarted before
                // saving, so the gold and the new lock time are stored together.
                int reward = UnityEngine.Random.RandomRange(product.goldProductTable.minCount1, product.goldProductTable.maxCount1 + 1);
                user.info.Gold += reward;
                product.ResetLockTime();
                AppManager.Instance.SaveLocalData();
                UIViewManager.Instance.Top.SetGold(user.info.Gold);
                UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(22, new object[] { reward.ToString() + " " + UtilLocal.Get(6) }));
            }
        }
    }

    public void OnMoveGoldComplete()
    {
        User user = AppManager.Instance.User;
        UIViewManager.Instance.Top.SetGold(user.info.Gold);
    }

    /// <summary>
    /// Runs the pending callback when the box closes without a button press. It runs cancel if both
    /// callbacks are set (two-button layouts), or ok if only ok is set (one-button layout). The
    /// button handlers null both first, so after a click this does nothing.
    /// </summary>
    public override void RemoveView()
    {
        if (OnOk != null && OnCancel != null)
        {
            OnCancel();
        }

        if (OnOk != null && OnCancel == null)
        {
            OnOk();
        }
    }

    public void Create(string title, string message, System.Action ok, System.Action cancel)
    {
        this.title.text = title;
        this.message.text = message;
        twoButtonRoot.SetActive(true);
        oneButtonRoot.SetActive(false);
        adButtonRoot.SetActive(false);

        OnOk = ok;
        OnCancel = cancel;
    }

    /// <summary>
    /// OnCancel is set to null so that RemoveView treats a dismissal as OK.
    /// </summary>
    public void Create(string title, string message, System.Action ok)
    {
        this.title.text = title;
        this.message.text = message;
        twoButtonRoot.SetActive(false);
        oneButtonRoot.SetActive(true);
        adButtonRoot.SetActive(false);

        OnOk = ok;
        OnCancel = null;
    }

    /// <summary>
    /// Same as the two-button Create, but it also turns on adButtonRoot, which is what makes Update
    /// refresh the ad button.
    /// </summary>
    public void CreateBuyGold(System.Action ok, System.Action cancel)
    {
        title.text = UtilLocal.Get(199);
        message.text = UtilLocal.Get(234, new object[] { UtilLocal.Get(6) });
        twoButtonRoot.SetActive(true);
        oneButtonRoot.SetActive(false);
        adButtonRoot.SetActive(true);

        OnOk = ok;
        OnCancel = cancel;
    }

    void Update()
    {
        // Example: with min 10, max 20 and time left, the ad icon shows and string 33 wraps "10 ~
        // 20" plus the unit from string 6. With no time left the icon hides and string 86 is put
        // in front instead.
        if(adButtonRoot.activeSelf == true)
        {
            User user = AppManager.Instance.User;
            GoldProduct product = user.shop.GetGoldProduct(1);
            if(product != null)
            {
                if(product.GetTimeLeft().TotalSeconds > 0.0f)
                {
                    adIcon.SetActive(true);
                    adButtonTitle.text = UtilLocal.Get(33, new object[] { product.goldProductTable.minCount1.ToString() + " ~ " + product.goldProductTable.maxCount1.ToString() + " " + UtilLocal.Get(6) });
                }
                else
                {
                    adIcon.SetActive(false);
                    adButtonTitle.text = UtilLocal.Get(86) + " " + product.goldProductTable.minCount1.ToString() + " ~ " + product.goldProductTable.maxCount1.ToString() + " " + UtilLocal.Get(6);
                }
            }
        }
    }
}
