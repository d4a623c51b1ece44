using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a shop box (InMessage "box_id", and "piece_count" for more pieces than the box's
/// getTotal): each piece is drawn by the box's quality weights among the items still missing
/// pieces, added to the inventory and listed one line per item.
/// </summary>
public class UIBoxOpen : UIView
{
    public Text boxName;
    public Text items;

    private bool m_Opened = false;

    /// <summary>
    /// The box opens only on the first show after a push, not when the view comes back to front.
    /// </summary>
    public override void ShowView()
    {
        gameObject.SetActive(true);
        if (m_Opened || InMessage.ContainsKey("box_id") == false)
        {
            return;
        }
        m_Opened = true;

        BoxTable box = SingletonMonoBehaviour<TableManager>.Instance.GetBox((int)InMessage["box_id"]);
        int count = InMessage.ContainsKey("piece_count") ? (int)InMessage["piece_count"] : box.getTotal;
        ItemInventory inventory = SingletonMonoBehaviour<AppManager>.Instance.User.inventory;

        // Drawn items in first-drawn order, with their piece counts.
        List<ItemTable> drawn = new List<ItemTable>();
        Dictionary<ItemTable, int> pieces = new Dictionary<ItemTable, int>();
        for (int i = 0; i < count; i++)
        {
            ItemTable item = Draw(box, inventory);
            if (item == null)
            {
                break;
            }
            inventory.AddItem(item.Id, 1);
            if (pieces.ContainsKey(item) == false)
            {
                drawn.Add(item);
                pieces[item] = 0;
            }
            pieces[item]++;
        }
        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

        boxName.text = UtilLocal.Get(box.boxName);
        List<string> lines = drawn.ConvertAll(x => UtilLocal.Get(x.ItemName) + " x" + pieces[x]);
        items.text = string.Join("\n", lines);
    }

    /// <summary>
    /// Picks a quality by the box's weights (normal, rare, epic, legend), then an item of it.
    /// Qualities with nothing left to collect drop out; null when nothing is left at all.
    /// </summary>
    private ItemTable Draw(BoxTable box, ItemInventory inventory)
    {
        int[] weights = { box.normal, box.rare, box.epic, box.legend };
        List<ItemTable>[] candidates = new List<ItemTable>[weights.Length];
        int total = 0;
        for (int q = 0; q < weights.Length; q++)
        {
            candidates[q] = inventory.GetCollectItems((ItemQuality)q);
            if (candidates[q].Count == 0)
            {
                weights[q] = 0;
            }
            total += weights[q];
        }

        int pick = Random.Range(0, total);
        for (int q = 0; q < weights.Length; q++)
        {
            if (pick < weights[q])
            {
                return candidates[q][Random.Range(0, candidates[q].Count)];
            }
            pick -= weights[q];
        }
        return null;
    }

    //-----------------------------------------------------------------------
    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    //-----------------------------------------------------------------------
    public override void RemoveView()
    {
        m_Opened = false;
    }

    //-----------------------------------------------------------------------
    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }
}
