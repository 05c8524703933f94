using System;
using ClashOfClickers.Managers;

namespace ClashOfClickers.Documents
{
    public partial class User
    {
        /// <summary>
        /// One hero the player owns: its kind, rank (rarity), level, experience, life and the
        /// level of each of its skills.
        /// </summary>
        public class HeroData
        {
            private const int NumSkills = 3;

            public int Id;
            public PoolManager.HeroType Type;
            public int Rank;
            public int Level;
            public CocInt ExperiencePoints = (CocInt)0;
            /// <summary>
            /// Life as a share of full life: 1 is full, 0 or less is dead.
            /// </summary>
            public float Hp = 1f;
            public DateTime DeadDate;
            public DateTime AddLifeDate;
            public int NumBattlesBeforeDead;
            public bool Seen;
            public int[] SkillLevels = new int[NumSkills];

            public bool IsAlive
            {
                get { return Hp > 0; }
            }

            public int GetNumSkills()
            {
                return SkillLevels.Length;
            }

            public int GetSkillLevel(int skill)
            {
                return SkillLevels[skill];
            }

            public void SetSkillLevel(int skill, int level)
            {
                SkillLevels[skill] = level;
            }

            /// <summary>
            /// A copy that shares nothing with this hero, so a merge can be simulated on it.
            /// </summary>
            public HeroData DuplicateHero()
            {
                HeroData copy = (HeroData)MemberwiseClone();
                copy.SkillLevels = (int[])SkillLevels.Clone();
                return copy;
            }
        }
    }
}
