using System;
using Newtonsoft.Json;

/// <summary>
/// An owned item and its collected pieces; complete when Piece equals ItemTable.Piece.
/// </summary>
[Serializable]
public class Item
{
    public int Id;
    public int Piece;
    public bool isNoticeLobby = false;
    public bool isNoticeEquip = false;

    // Not saved: resolved from Id (null when the table no longer has the row).
    [JsonIgnore]
    public ItemTable ItemTable
    {
        get { return SingletonMonoBehaviour<TableManager>.Instance.GetItem(Id); }
    }
}
