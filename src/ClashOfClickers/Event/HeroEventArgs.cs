using System;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// A change to one of the player's heroes: its hero id.
    /// </summary>
    public class HeroEventArgs : EventArgs
    {
        public int HeroID
        {
            get; set;
        }

        public HeroEventArgs( int heroID )
        {
            HeroID = heroID;
        }
    }
}
