/*
 * Fills a shop package popup from a package id passed in the view's input message. The package
 * table supplies the store id, the sale fraction and the reward list. The in-app manager supplies
 * the store title and price. Each reward is written into the first serialized slot whose type
 * matches it. Create stores confirm and cancel callbacks; each button runs its callback at most
 * once and then asks the view manager to remove the view.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIShopPackage : UIView
{
    /// <summary>
    /// One preset reward slot in the layout, keyed by item type; a reward whose type has no slot is
    /// not shown.
    /// </summary>
    [Serializable]
    public class Item
    {
        public ItemType itemType;
        public Text desc;
    }

    public Text salePercent;
    public Text title;
    public Text price;
    public List<Item> items;

    Action OnOk;
    Action OnCancel;

    PackageTable m_PackageTable;


    public override void ShowView()
    {
        gameObject.SetActive(true);

        int id = 0;
        // Without a "package_id" entry nothing is filled, and the texts keep whatever they showed
        // before.
        if (InMessage.ContainsKey("package_id") == true)
        {
            id = (int)InMessage["package_id"];
            m_PackageTable = SingletonMonoBehaviour<TableManager>.Instance.GetPackage(id);

            title.text = SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(m_PackageTable.google_Id);
            price.text = SingletonMonoBehaviour<InAppManager>.Instance.GetPrice(m_PackageTable.google_Id);
            // Rounds up, so a sale of 0.25 shows "25%" and 0.333 shows "34%".
            salePercent.text = Mathf.CeilToInt(m_PackageTable.sale * 100f).ToString() + "%";

            List<PackageTable.Item> receiveItems = m_PackageTable.GetReceiveItems();
            for (int i = 0; i < receiveItems.Count; ++i)
            {
                // Two rewards of the same type resolve to the same slot, so the later one
                // overwrites the earlier text.
                Item item = GetItem(receiveItems[i].receiveType);
                
                if (item != null)
                {
                    if (receiveItems[i].receiveType == ItemType.Gold)
                    {
                        item.desc.text = UtilLocal.Get(6) + "\nx" + receiveItems[i].count.ToString();
                    }
                    else if (receiveItems[i].receiveType == ItemType.Item)
                    {
                        ItemTable itemTable = SingletonMonoBehaviour<TableManager>.Instance.GetItem(receiveItems[i].link_Id);
                        // If the item id has no table entry, the slot's text is left unchanged.
                        if (itemTable != null)
                        {
                            item.desc.text = UtilLocal.Get(itemTable.ItemName) + "\nx" + receiveItems[i].count.ToString();
                        }
                    }
                    else if (receiveItems[i].receiveType == ItemType.Heart)
                    {
                        item.desc.text = UtilLocal.Get(273) + "\nx" + receiveItems[i].count.ToString();
                    }
                    else if (receiveItems[i].receiveType == ItemType.RemoveAds)
                    {   
                        // A remove-ads reward shows the store title of package id 1 rather than a
                        // count.
                        PackageTable packageTable = SingletonMonoBehaviour<TableManager>.Instance.GetPackage(1);
                        if(packageTable != null)
                        {
                            item.desc.text = SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(packageTable.google_Id);
                        }                   
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Linear search that returns the first slot with the given type, or null when none matches.
    /// </summary>
    Item GetItem(ItemType itemType)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i].itemType == itemType)
            {
                return items[i];
            }
        }

        return null;
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void Create(Action ok, Action cancel)
    {
        this.OnOk = ok;
        this.OnCancel = cancel;
    }

    public void OnOkClick()
    {
        if(OnOk != null)
        {
            OnOk();
            // Cleared after running so a repeated click cannot fire the callback again; the view
            // is removed either way.
            OnOk = null;
        }

        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    public void OnCancelClick()
    {
        if (OnCancel != null)
        {
            OnCancel();
            OnCancel = null;
        }

        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }
}
