using System;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// An attack event: the id of the warrior being attacked.
    /// </summary>
    public class AttackEventArgs : EventArgs
    {
        public int WarriorID
        {
            get; set;
        }

        public AttackEventArgs( int warriorID )
        {
            WarriorID = warriorID;
        }
    }
}
