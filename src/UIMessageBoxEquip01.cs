/*
 * Shows a confirmation box for one item. Create stores the OK and cancel callbacks and fills in
 * the icon, localized name, quality highlight and one option line from the item's table. Each
 * button runs its callback once and then removes the view, and the RemoveView override runs cancel
 * only while both callbacks are still set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxEquip01 : UIView
{
    System.Action OnOk;
    System.Action OnCancel;

    public Image icon;

    // name
    public Text name;

    public List<GameObject> qualtityBacks;
    public List<GameObject> qualtityTexts;

    // message
    public Text message;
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
        if(OnOk != null)
        {
            // OnOk is cleared after it runs, so the RemoveView override's both-set test fails and
            // cancel does not also run.
            OnOk();
            OnOk = null;
        }
        UIViewManager.Instance.RemoveView(this);
    }

    public void OnCancelClick()
    {
        if(OnCancel != null)
        {
            OnCancel();
            OnCancel = null;
        }
        UIViewManager.Instance.RemoveView(this);
    }

    public override void RemoveView()
    {
        if(OnOk != null && OnCancel != null)
        {
            OnCancel();
        }
    }

    /// <summary>
    /// Shows only the entry whose index equals the quality's integer value, in each list
    /// separately; for example, value 2 shows element 2 of each list. A value outside a list's
    /// range hides all of that list.
    /// </summary>
    public void SetQualtity(ItemQuality qualtity)
    {
        for(int i = 0; i < qualtityBacks.Count; i++)
        {
            if(i == (int)qualtity)
            {
                qualtityBacks[i].SetActive(true);
            }
            else
            {
                qualtityBacks[i].SetActive(false);
            }
        }

        for(int i = 0; i < qualtityTexts.Count; i++)
        {
            if(i == (int)qualtity)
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
        OnOk = ok;
        OnCancel = cancel;

        this.message.text = message;

        icon.sprite = ResourceManager.Instance.GetSprite(item.ItemTable.IconName);
        name.text = UtilLocal.Get(item.ItemTable.ItemName);
        SetQualtity(item.ItemTable.Quality);
        option.gameObject.SetActive(true);
        // Only the first positive stat among Power, Spin and GoldUp is shown. GoldUp is a fraction
        // shown as a floored percent, so 0.25 gives "25 %". With none of them positive, the item's
        // description is shown.
        if(item.ItemTable.Power > 0)
        {
            option.text = UtilLocal.Get(110) + " " + item.ItemTable.Power;
        }
        else if(item.ItemTable.Spin > 0)
        {
            option.text = UtilLocal.Get(109) + " " + item.ItemTable.Spin;
        }
        else if(item.ItemTable.GoldUp > 0)
        {
            option.text = UtilLocal.Get(111) + " " + Mathf.FloorToInt(item.ItemTable.GoldUp * 100).ToString() + " %";
        }
        else
        {
            option.text = UtilLocal.Get(item.ItemTable.itemDesc);
        }
    }
}
