using System;
using ClashOfClickers.Managers;
using UnityEngine;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// A power-up was cast: which one, where, by which side and from which deck slot.
    /// </summary>
    public class PowerupManagerEventArgs : EventArgs
    {
        public PowerupManager.PowerupList PowerUp
        {
            get; set;
        }

        public Vector2 PowerupPosition
        {
            get; set;
        }

        public bool IsPlayer
        {
            get; set;
        }

        public int DeckInd
        {
            get; set;
        }

        public PowerupManagerEventArgs( PowerupManager.PowerupList powerUp, Vector2 powerupPosition, bool isPlayer, int deckInd )
        {
            PowerUp = powerUp;
            PowerupPosition = powerupPosition;
            IsPlayer = isPlayer;
            DeckInd = deckInd;
        }
    }
}
