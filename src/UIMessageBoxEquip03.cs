/*
 * Shows a single-button dialog for an owned equipment item. Create fills in the icon, the
 * localized name, the quality highlight, the piece progress and one bonus line, and stores the OK
 * callback. OnOKClick runs that callback once, clears it, and asks UIViewManager to remove the
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxEquip03 : UIView
{
    private System.Action OnOk;
    public Image icon;
    public Text name;
    public List<GameObject> qualtityBacks;
    public List<GameObject> qualtityTexts;
    public Text option;
    public Image gauage;
    public Text count;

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

    /// <summary>
    /// Runs OK if it is still set and then clears it. Dismissing the view without a click therefore
    /// still fires OK, but only once, because a click has already cleared it.
    /// </summary>
    public override void RemoveView()
    {
        if (OnOk != null)
        {
            OnOk.Invoke();
            OnOk = null;
        }
    }

    /// <summary>
    /// Activates only the elements at the index equal to the quality's integer value; an
    /// out-of-range quality hides them all.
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

    public void Create(Item item, System.Action ok)
    {
        OnOk = ok;
        icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.ItemTable.IconName);
        name.text = UtilLocal.Get(item.ItemTable.ItemName);
        SetQualtity(item.ItemTable.Quality);
        count.text = item.Piece.ToString() + "/" + item.ItemTable.Piece.ToString();
        // The float cast gives a fractional fill, for example 3 of 10 pieces gives 0.3.
        gauage.fillAmount = (float)item.Piece / item.ItemTable.Piece;
        option.gameObject.SetActive(true);
        // Power is checked first, then Spin, then GoldUp, otherwise the description is used. The
        // label and value are joined with no space and no "+".
        if (item.ItemTable.Power > 0)
        {
            option.text = UtilLocal.Get(110) + item.ItemTable.Power.ToString();
        }
        else if (item.ItemTable.Spin > 0)
        {
            option.text = UtilLocal.Get(109) + item.ItemTable.Spin.ToString();
        }
        else if (item.ItemTable.GoldUp > 0)
        {
            // The fraction is shown as a floored percentage, for example 0.25 gives "25 %".
            option.text = UtilLocal.Get(111) + Mathf.FloorToInt(item.ItemTable.GoldUp * 100).ToString() + " %";
        }
        else
        {
            option.text = UtilLocal.Get(item.ItemTable.itemDesc);
        }
        count.text = item.Piece.ToString() + "/" + item.ItemTable.Piece.ToString();
        gauage.fillAmount = (float)item.Piece / item.ItemTable.Piece;
    }
}
