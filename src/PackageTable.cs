using System;
using System.Collections.Generic;

/// <summary>
/// One in-app package (1 = remove ads, 2 = start package) and what it grants.
/// </summary>
[Serializable]
public class PackageTable
{
    [Serializable]
    public class Item
    {
        public ItemType receiveType;
        public int count;
        // Item id for ItemType.Item, -1 otherwise.
        public int link_Id = -1;
    }

    public int id;
    public string google_Id;
    public float sale;
    public List<Item> receiveItems;

    //-----------------------------------------------------------------------
    public List<Item> GetReceiveItems()
    {
        return receiveItems;
    }
}
