using System.Collections.Generic;

namespace ClashOfClickers.Documents
{
    public partial class User
    {
        /// <summary>
        /// The units building shared by the three troop types.
        /// </summary>
        public class DataBuilding
        {
            public int CurrentLevel = 0;
        }

        /// <summary>
        /// The ship: its level, its evolution and the level at which it last evolved.
        /// </summary>
        public class DataShip
        {
            public int CurrentLevel = 0;
            public int CurrentEvolve = 0;
            public int LastEvolveLevel = 0;
        }

        /// <summary>
        /// The orb upgrades, one entry per upgrade index, and the number of upgrade levels bought.
        /// </summary>
        public class DataUpgradeResources
        {
            public List<DataSingleUpgradeResources> DataUpgradeResourcesList = new List<DataSingleUpgradeResources>();
            public int NumUpgradeResources = 0;
        }

        /// <summary>
        /// One orb upgrade: its level, how many of its perks are bought, whether the player has
        /// discovered it and whether its row has been visited since.
        /// </summary>
        public class DataSingleUpgradeResources
        {
            public int Index;
            public CocInt Resources;
            public int Level;
            public int PerksLevel;
            public bool Discovered;
            public bool Visited;

            public DataSingleUpgradeResources(int index, CocInt resources, int level, int perksLevel, bool discovered, bool visited)
            {
                Index = index;
                Resources = resources;
                Level = level;
                PerksLevel = perksLevel;
                Discovered = discovered;
                Visited = visited;
            }
        }
    }
}
