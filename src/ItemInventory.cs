using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Owned items and the equipped slots, one per category in the order Ball, Glove, Shoes, Lane.
/// </summary>
[Serializable]
public class ItemInventory
{
    [Serializable]
    public class ItemSlot
    {
        // -1 when nothing is equipped.
        public int ItemId = -1;

        // Resolved from ItemId, so a slot read from the save or the network links itself.
        [JsonIgnore]
        public ItemTable ItemTable
        {
            get { return SingletonMonoBehaviour<TableManager>.Instance.GetItem(ItemId); }
        }
    }

    public List<Item> Items = new List<Item>();

    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<ItemSlot> ItemSlots = new List<ItemSlot>() { new ItemSlot(), new ItemSlot(), new ItemSlot(), new ItemSlot() };

    //-----------------------------------------------------------------------
    public ItemSlot GetSlot(ItemType type)
    {
        return ItemSlots[(int)type - (int)ItemType.Ball];
    }

    //-----------------------------------------------------------------------
    public int GetPower()
    {
        int sum = 0;
        ItemSlots.ForEach(x => sum += x.ItemTable != null ? x.ItemTable.Power : 0);
        return sum;
    }

    //-----------------------------------------------------------------------
    public int GetSpin()
    {
        int sum = 0;
        ItemSlots.ForEach(x => sum += x.ItemTable != null ? x.ItemTable.Spin : 0);
        return sum;
    }

    //-----------------------------------------------------------------------
    public float GetGoldUp()
    {
        float sum = 0f;
        ItemSlots.ForEach(x => sum += x.ItemTable != null ? x.ItemTable.GoldUp : 0f);
        return sum;
    }

    //-----------------------------------------------------------------------
    // Adds pieces, creating the item on its first piece; capped at the table's Piece.
    public void AddItem(int itemId, int count)
    {
        ItemTable table = SingletonMonoBehaviour<TableManager>.Instance.GetItem(itemId);
        if (table == null)
        {
            return;
        }

        Item item = GetItem(itemId);
        if (item == null)
        {
            item = new Item() { Id = itemId };
            Items.Add(item);
        }
        item.Piece = Math.Min(item.Piece + count, table.Piece);
    }

    //-----------------------------------------------------------------------
    // True when some item of that quality still lacks pieces (owned or not).
    public bool IsExistCollectItem(ItemQuality quality)
    {
        return GetCollectItems(quality).Count > 0;
    }

    //-----------------------------------------------------------------------
    // The items of that quality that still lack pieces (owned or not).
    public List<ItemTable> GetCollectItems(ItemQuality quality)
    {
        return SingletonMonoBehaviour<TableManager>.Instance.GetItems().FindAll(x =>
        {
            Item item = GetItem(x.Id);
            return x.Quality == quality && (item == null || item.Piece < x.Piece);
        });
    }

    //-----------------------------------------------------------------------
    public List<Item> GetOwnCompleteAll()
    {
        return Items.FindAll(x => x.ItemTable != null && x.Piece >= x.ItemTable.Piece);
    }

    //-----------------------------------------------------------------------
    public List<Item> GetOwnItem(ItemType type)
    {
        return Items.FindAll(x => x.ItemTable != null && x.ItemTable.Type == type);
    }

    //-----------------------------------------------------------------------
    // Tables of the given categories with no piece owned, category by category.
    public List<ItemTable> GetItemsUnOwn(params ItemType[] types)
    {
        List<ItemTable> tables = SingletonMonoBehaviour<TableManager>.Instance.GetItems();
        List<ItemTable> list = new List<ItemTable>();
        foreach (ItemType type in types)
        {
            list.AddRange(tables.FindAll(x => x.Type == type && GetItem(x.Id) == null));
        }
        return list;
    }

    //-----------------------------------------------------------------------
    public bool IsEquip(int itemId)
    {
        return ItemSlots.Exists(x => x.ItemId == itemId);
    }

    //-----------------------------------------------------------------------
    // Owned and complete.
    public bool IsCanEquip(int itemId)
    {
        Item item = GetItem(itemId);
        return item != null && item.ItemTable != null && item.Piece >= item.ItemTable.Piece;
    }

    //-----------------------------------------------------------------------
    // Puts the item into its category's slot; false when it cannot be equipped.
    public bool EquipItem(int itemId)
    {
        if (IsCanEquip(itemId) == false)
        {
            return false;
        }
        GetSlot(GetItem(itemId).ItemTable.Type).ItemId = itemId;
        return true;
    }

    //-----------------------------------------------------------------------
    public Item GetItem(int itemId)
    {
        return Items.Find(x => x.Id == itemId);
    }
}
