/*
 * Holds the runtime state of one powerup slot in a battle: which powerup it is, which side owns
 * it, and whether it has a timed active phase. PowerupManager reads and writes its flags and
 * timestamps to track the active and cooldown phases. Both flags start false, so a new slot can be
 * used at once.
 */
using UnityEngine;
using ClashOfClickers.Managers;
using System;

namespace ClashOfClickers.Managers
{
    public class CombatPowerup
    {
        //----------------------------------------
        public CombatPowerup(PowerupManager.PowerupList powerup, bool isPlayer, bool hasDuration)
        {
            this.Powerup = powerup;
            this.IsPlayer = isPlayer;
            this.HasDuration = hasDuration;

            IsActive = false;
            // Both timestamps start at the current time, so elapsed-time subtraction gives a real
            // value even before the first use.
            ActiveTime = CurrentCooldDownTime = TimeUtil.Instance.Now();
            IsCoolingDown = false;
        }
        //----------------------------------------
        public PowerupManager.PowerupList Powerup
        {
            get;
            private set;
        }
        //----------------------------------------
        public bool HasDuration
        {
            get;
            private set;
        }
        //----------------------------------------
        public bool IsActive
        {
            get;
            set;
        }
        //----------------------------------------
        public DateTime ActiveTime
        {
            get;
            set;
        }
        //----------------------------------------
        public bool IsPlayer
        {
            get;
            set;
        }
        //----------------------------------------
        public bool IsCoolingDown
        {
            get;
            set;
        }
        //----------------------------------------
        public DateTime CurrentCooldDownTime
        {
            get;
            set;
        }
    }
}
