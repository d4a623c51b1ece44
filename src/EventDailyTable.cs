using System;

/// <summary>
/// The daily login rewards; Table/EventDailyTable lists one Day per day in order.
/// </summary>
public class EventDailyTable
{
    [Serializable]
    public class Day
    {
        public ItemType RewardType;
        // Item id for ItemType.Item.
        public int Link_Id;
        public int Count;
    }
}
