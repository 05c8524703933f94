/*
 * Carries the configured values of one powerup as returned by MetaSkillManager: effect values,
 * area, and cooldown and active durations in seconds. It also holds a target position that
 * PowerupManager fills in when the powerup is cast.
 */
using UnityEngine;
using ClashOfClickers;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;

namespace ClashOfClickers.Managers
{
    public class PowerupInfo
    {
        public PowerupInfo()
        {
            Initialized = false;
        }
        //----------------------------------------
        public bool Initialized
        {
            get;
            set;
        }
        //----------------------------------------
        public float[] Values
        {
            get;
            set;
        }
        //----------------------------------------
        public float Area
        {
            get;
            set;
        }
        //----------------------------------------
        public Vector2 Position
        {
            get; 
            set;
        }
        //----------------------------------------
        public float CooldownDuration
        {
            get;
            set;
        }
        //----------------------------------------
        public float ActiveDuration
        {
            // A value above zero makes ComputeCombatPowerups give the slot a timed active phase.
            get;
            set;
        }
    }
}
