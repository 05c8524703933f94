using System.Collections.Generic;

namespace ClashOfClickers.Documents
{
    public partial class User
    {
        /// <summary>
        /// The guided tutorial's steps in the order the chain runs them: finishing a step moves
        /// to the next value, so the order must not change. FREE_TIME is the last step of the
        /// chain and DONE means the tutorial is over.
        /// </summary>
        public enum TutorialState
        {
            TAP_SWIPE_ORB_1,
            RECRUIT_UNITS_1,
            WIN_FIRST_BATTLE,
            WIN_FIRST_BATTLE_TOTEM,
            UPGRADE_PURCHASE,
            TAP_SWIPE_ORB_2,
            UNLOCK_BUILDINGS,
            RECRUIT_UNITS_2,
            NORMAL_BATTLE_1,
            NORMAL_BATTLE_TOTEM_1,
            UPGRADE_SHIP,
            TAP_SWIPE_ORB_3,
            RECRUIT_UNITS_3,
            NORMAL_BATTLE_2,
            NORMAL_BATTLE_TOTEM_2,
            GACHA,
            TAP_SWIPE_ORB_4,
            RECRUIT_UNITS_4,
            USE_HERO,
            FREE_TIME,
            DONE
        }

        /// <summary>
        /// The optional lessons; each value indexes its completion flag in
        /// TutorialProgressClass.CompletedFreeTutorials.
        /// </summary>
        public enum FreeTutorials
        {
            Apples,
            Potions,
            RankUp,
            Prestige,
            SkillTree
        }

        public class TutorialProgressClass
        {
            /// <summary>
            /// The prestige lesson runs in two parts; Part2 is saved once part 1 is done.
            /// </summary>
            public enum PrestigeProgress
            {
                NoStarted,
                Part2
            }

            /// <summary>
            /// One flag per FreeTutorials value; UserManager adds the missing ones at start.
            /// </summary>
            public List<bool> CompletedFreeTutorials = new List<bool>();
            public PrestigeProgress Prestige = PrestigeProgress.NoStarted;
        }
    }
}
