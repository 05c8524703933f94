/*
 * Holds per-tier hero parameters as arrays. Health and damage each get a starting value, a factor
 * and an exponent, revive and add-life time get a starting value and a factor, and XP gets a
 * factor and a goal. Nothing checks that the arrays match in length, and each array is null until
 * assigned.
 */
using System;

namespace ClashOfClickers.Documents
{
    [Serializable]
    public class DocParametersTiersHeroesRanks
    {
        public DocParametersTiersHeroesRanks(){}

        public float[] HealthStarting{ get; set; }
        public float[] HealthFactor{ get; set; }
        public float[] HealthExp{ get; set; }
        public float[] DamageStarting{ get; set; }
        public float[] DamageFactor{ get; set; }
        public float[] DamageExp{ get; set; }
        public int[] ExperiencePointsFactor{ get; set; }
        public int[] ExperiencePointsGoal{ get; set; }
        public float[] TimeReviveStarting{ get; set; }
        public float[] TimeReviveFactor{ get; set; }
        public float[] TimeAddLifeStarting{ get; set; }
        public float[] TimeAddLifeFactor{ get; set; }
    }
}
