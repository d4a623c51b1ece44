/*
 * Shows a two-button dialog about one equipment item. Create, for an owned item, or CreateNotOwn,
 * for a table entry, fills in the icon, the localized name, the quality highlight, the piece
 * progress and a single bonus line, and stores the OK and cancel callbacks. Each click handler
 * runs its own callback, clears it, then asks UIViewManager to remove the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxEquip02 : UIView
{
    private System.Action OnOk;
    private System.Action OnCancel;
    public Image icon;
    public Text name;
    public List<GameObject> qualtityBacks;
    public List<GameObject> qualtityTexts;
    public Text message;
    public Image gauage;
    public Text count;
    public Text option;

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

    public override void RemoveView()
    {
        // Cancel runs here only while both callbacks are still non-null. A handled click has
        // already cleared one of them, so nothing runs twice, and if ok was passed as null, no
        // cancel runs here at all.
        if (OnOk != null && OnCancel != null)
        {
            OnCancel.Invoke();
        }
    }

    /// <summary>
    /// Activates only the back and text whose list index equals the quality's integer value and
    /// hides all others. For example, quality 2 shows element 2 of each list. A value outside the
    /// list range leaves every element hidden.
    /// </summary>
    public void SetQualtity(ItemQuality qualtity)
    {
        for (int i = 0; i < qualtityBacks.Count; ++i)
        {
            if (i == (int)qualtity)
            {
                qualtityBacks[i].SetActive(true);
            }
            else
            {
                qualtityBacks[i].SetActive(false);
            }
        }

        for (int i = 0; i < qualtityTexts.Count; ++i)
        {
            if (i == (int)qualtity)
            {
                qualtityTexts[i].SetActive(true);
            }
            else
            {
                qualtityTexts[i].SetActive(false);
            }
        }
    }

    public void Create(string message, Item item, System.Action ok, System.Action cancel)
    {
        this.message.text = message;
        OnOk = ok;
        OnCancel = cancel;
        icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.ItemTable.IconName);
        name.text = UtilLocal.Get(item.ItemTable.ItemName);
        SetQualtity(item.ItemTable.Quality);
        // For example, 3 owned pieces against a table piece count of 10 shows "3/10".
        count.text = item.Piece.ToString() + "/" + item.ItemTable.Piece.ToString();
        // The float cast makes 3 / 10 give 0.3 rather than integer 0.
        gauage.fillAmount = (float)item.Piece / item.ItemTable.Piece;
        option.gameObject.SetActive(true);
        // Only the first positive stat is shown, checked in the order Power, Spin, GoldUp; if none
        // is positive, the localized description is used instead.
        if (item.ItemTable.Power > 0)
        {
            option.text = "+" + UtilLocal.Get(110) + " " + item.ItemTable.Power.ToString();
        }
        else if (item.ItemTable.Spin > 0)
        {
            option.text = "+" + UtilLocal.Get(109) + " " + item.ItemTable.Spin.ToString();
        }
        else if (item.ItemTable.GoldUp > 0)
        {
            // GoldUp is multiplied by 100 and floored, so 0.155 gives "15 %".
            option.text = "+" + UtilLocal.Get(111) + " " + Mathf.FloorToInt(item.ItemTable.GoldUp * 100).ToString() + " %";
        }
        else
        {
            option.text = UtilLocal.Get(item.ItemTable.itemDesc);
        }
    }

    /// <summary>
    /// Same layout as Create, but progress is fixed at 0 pieces and an empty gauge, and the bonus
    /// line has no leading "+".
    /// </summary>
    public void CreateNotOwn(string message, ItemTable itemTable, System.Action ok, System.Action cancel)
    {
        this.message.text = message;
        OnOk = ok;
        OnCancel = cancel;
        icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(itemTable.IconName);
        name.text = UtilLocal.Get(itemTable.ItemName);
        SetQualtity(itemTable.Quality);
        count.text = "0/" + itemTable.Piece.ToString();
        gauage.fillAmount = 0;
        option.gameObject.SetActive(true);
        if (itemTable.Power > 0)
        {
            option.text = UtilLocal.Get(110) + " " + itemTable.Power.ToString();
        }
        else if (itemTable.Spin > 0)
        {
            option.text = UtilLocal.Get(109) + " " + itemTable.Spin.ToString();
        }
        else if (itemTable.GoldUp > 0)
        {
            option.text = UtilLocal.Get(111) + " " + Mathf.FloorToInt(itemTable.GoldUp * 100) + " %";
        }
        else
        {
            option.text = UtilLocal.Get(itemTable.itemDesc);
        }
    }
}
