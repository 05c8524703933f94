using System;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// A timed shop deal started or ended: the shop row id and whether the deal is now active.
    /// </summary>
    public class ItemDealEventArgs : EventArgs
    {
        public int ItemID
        {
            get; set;
        }

        public bool Active
        {
            get; set;
        }

        public ItemDealEventArgs( int itemID, bool active )
        {
            ItemID = itemID;
            Active = active;
        }
    }
}
