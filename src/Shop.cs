using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The player's shop state: one ItemBox per box table and one GoldProduct per gold product table,
/// in table order.
/// </summary>
[Serializable]
public class Shop
{
    public List<ItemBox> Boxes = new List<ItemBox>();

    [JsonProperty]
    private List<GoldProduct> m_GoldProducts = new List<GoldProduct>();

    //-----------------------------------------------------------------------
    public ItemBox GetBox(int id)
    {
        return Boxes.Find(x => x.Id == id);
    }

    //-----------------------------------------------------------------------
    public GoldProduct GetGoldProduct(int id)
    {
        return m_GoldProducts.Find(x => x.id == id);
    }

    //-----------------------------------------------------------------------
    public List<GoldProduct> GetGoldProducts()
    {
        return m_GoldProducts;
    }

    //-----------------------------------------------------------------------
    // Follows the tables: keeps the state of known rows, adds new rows, drops removed ones.
    public void SyncTables()
    {
        TableManager tables = SingletonMonoBehaviour<TableManager>.Instance;
        Boxes = tables.GetBoxes().Select(t => GetBox(t.id) ?? new ItemBox() { Id = t.id }).ToList();
        m_GoldProducts = tables.GetGoldProducts().Select(t => GetGoldProduct(t.id) ?? new GoldProduct() { id = t.id }).ToList();
    }
}
