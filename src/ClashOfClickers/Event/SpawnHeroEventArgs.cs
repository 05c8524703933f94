using System;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// A hero spawned in battle: its hero id.
    /// </summary>
    public class SpawnHeroEventArgs : EventArgs
    {
        public int HeroId
        {
            get; set;
        }

        public SpawnHeroEventArgs( int heroId )
        {
            HeroId = heroId;
        }
    }
}
