/*
 * Unlocks platform achievements and reports leaderboard scores through NativeManager. Each Achieve
 * value indexes a delegate in _achievementsActions. That delegate reads counters from UserManager
 * (or meta skill prices) and, when its threshold is met, unlocks the ID at the same index in the
 * serialized _achievementsId array. Init subscribes to three EconomyManager events so currency and
 * prestige changes re-check the matching achievements. The others run only when other code calls
 * CheckAchievement.
 */
using TaldeNor.DesignPatterns;
using PluginsTemplate.Managers;
using System;
using UnityEngine;

namespace ClashOfClickers.Managers
{
    public class LeaderboardAchievementsManager : Singleton<LeaderboardAchievementsManager>
    {
        #region TYPES

        /// <summary>
        /// Values run from 0 to 9 and are used directly as indices into both _achievementsActions
        /// and _achievementsId. Reordering or inserting a member shifts which delegate and which ID
        /// it reaches.
        /// </summary>
        public enum Achieve
        {
            Zillonaire = 0,
            Taphalla,
            Dreamteam,
            Scarecrow,
            Berserker,
            Believer,
            ArmyGhosts,
            SacredTree,
            GearUp,
            Conquistador
        }

        #endregion

        #region INSPECTOR

        [SerializeField]
        private string _leaderboardId;

        /// <summary>
        /// Must list the platform IDs in Achieve order; entry 7, for example, is the one the
        /// SacredTree delegate unlocks.
        /// </summary>
        [SerializeField]
        private string[] _achievementsId;

        #endregion

        #region PRIVATE MEMBERS

        /// <summary>
        /// Each delegate looks up its singletons when it runs rather than capturing them, so this
        /// field initializer touches no other manager when the component is created. Their order
        /// must match the Achieve values exactly.
        /// </summary>
        private Action[] _achievementsActions = new Action[]
        {
            // Zillonaire
            delegate
            {
                if (Singleton<UserManager>.Instance.Resource2.GetNumberOrder(2) == "NO")
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[0]);
            },
            // Taphalla
            delegate
            {
                // Thresholds use >=, so exactly 10 completed prestiges unlocks and 9 does not. The
                // same pattern holds for 100 crows, 100000 taps, 1000 prestige points and stage
                // 1000.
                if (Singleton<UserManager>.Instance.NumPrestigeDone >= 10)
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[1]);
            },
            // Dreamteam
            delegate
            {
                // Has no condition, so any call to CheckAchievement(Achieve.Dreamteam) unlocks it.
                Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[2]);
            },
            // Scarecrow
            delegate
            {
                if (Singleton<UserManager>.Instance.NumberCrows >= 100)
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[3]);
            },
            // Berserker
            delegate
            {
                if (Singleton<UserManager>.Instance.NumberTaps >= 100000)
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[4]);
            },
            // Believer
            delegate
            {
                if (Singleton<UserManager>.Instance.Resource1.GetNumberOrder(2) == "NO")
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[5]);
            },
            // ArmyGhosts
            delegate
            {
                if (Singleton<UserManager>.Instance.PrestigePoints >= 1000)
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[6]);
            },
            // SacredTree
            delegate
            {
                // Stops at the first meta skill that still has a price at its current level (-1 is
                // maxed, or a powerup row with no prices) and unlocks nothing; it unlocks once every
                // skill is maxed.
                for(int metaIndex = 0;metaIndex < Singleton<UserManager>.Instance.MetaSkillState.Count; ++metaIndex)
                {
                    if (Singleton<MetaSkillManager>.Instance.GetMetaSkillPriceAtLevel(metaIndex, Singleton<UserManager>.Instance.MetaSkillState[metaIndex]) != new CocInt(-1L))
                        return;
                }
                Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[7]);
            },
            // GearUp
            delegate
            {

            },
            // Conquistador
            delegate
            {
                if (Singleton<UserManager>.Instance.Stage >= 1000)
                    Singleton<NativeManager>.Instance.UnlockAchievements(Singleton<LeaderboardAchievementsManager>.Instance.AchievementsId[9]);
            }
        };

        #endregion

        #region PROPERTIES

        public string[] AchievementsId { get { return _achievementsId; } }

        #endregion

        #region METHODS

        /// <summary>
        /// Each handler is removed before it is added, so a second Init call does not register
        /// duplicates, and one economy event triggers one check per achievement. Game Center and
        /// score setup follow the subscriptions.
        /// </summary>
        public void Init()
        {
            Singleton<EconomyManager>.Instance.OnC2EconomyChange -= OnC2EconomyChange;
            Singleton<EconomyManager>.Instance.OnC2EconomyChange += OnC2EconomyChange;

            Singleton<EconomyManager>.Instance.OnC1EconomyChange -= OnC1EconomyChange;
            Singleton<EconomyManager>.Instance.OnC1EconomyChange += OnC1EconomyChange;

            Singleton<EconomyManager>.Instance.OnPPEconomyChange -= OnPPEconomyChange;
            Singleton<EconomyManager>.Instance.OnPPEconomyChange += OnPPEconomyChange;

            Singleton<NativeManager>.Instance.InitGameCenter();
            Singleton<NativeManager>.Instance.InitScore();
        }

        public void ShowLeaderboard()
        {
            Singleton<NativeManager>.Instance.ShowLeaderboard(_leaderboardId);
        }

        public string GetLeaderBoardId()
        {
            return _leaderboardId;
        }

        public void ReportScore(int score)
        {
            Singleton<NativeManager>.Instance.ReportScore(score);
        }

        public void CheckAchievement(Achieve achieve)
        {
            // Guards against an _achievementsId array shorter than the enum. With 6 IDs
            // configured, Believer (5) still runs its delegate, while ArmyGhosts (6) and later
            // values are skipped silently.
            if((int)achieve < _achievementsId.Length)
            {
                _achievementsActions[(int)achieve]();
            }
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Believer's delegate reads Resource1, so it is re-checked on the C1 change event;
        /// Zillonaire likewise pairs the C2 event with Resource2.
        /// </summary>
        private void OnC1EconomyChange(object sender, EventArgs e)
        {
            CheckAchievement(Achieve.Believer);
        }

        private void OnC2EconomyChange(object sender, EventArgs e)
        {
            CheckAchievement(Achieve.Zillonaire);
        }

        /// <summary>
        /// A prestige-point change re-checks both prestige achievements: ArmyGhosts on the point
        /// total and Taphalla on the number of prestiges done.
        /// </summary>
        private void OnPPEconomyChange(object sender, EventArgs e)
        {
            CheckAchievement(Achieve.ArmyGhosts);
            CheckAchievement(Achieve.Taphalla);
        }

        #endregion
    }
}
