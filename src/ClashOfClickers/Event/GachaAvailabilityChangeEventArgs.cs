using System;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// A gacha became available (or affordable) or stopped being so.
    /// </summary>
    public class GachaAvailabilityChangeEventArgs : EventArgs
    {
        public bool IsAvailable
        {
            get; set;
        }

        public int GachaInd
        {
            get; set;
        }

        public GachaAvailabilityChangeEventArgs( bool isAvailable, int gachaInd )
        {
            IsAvailable = isAvailable;
            GachaInd = gachaInd;
        }
    }
}
