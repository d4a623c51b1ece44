/// <summary>
/// One row of the room list: the table it offers.
/// </summary>
public class UIMultiRoomCellData
{
    public MultiTable MultiTable;
}
