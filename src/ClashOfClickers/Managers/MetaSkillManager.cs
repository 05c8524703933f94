/*
 * Runs a meta skill tree and per-deck powerup settings. Entries 0 to 23 of the economy's meta
 * skill list are four six-level powerup blocks, and tree nodes start at index 24. Tree levels are
 * bought with prestige points. A refund resets them in exchange for hard currency scaled from what
 * was paid. Init must run first: it builds the six ally and enemy deck dictionaries that the
 * powerup getters and RecalculatePowerupValues read, and it subscribes the handler that replays
 * owned tree nodes whenever global passive modifiers are recomputed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Documents;
using TaldeNor;

namespace ClashOfClickers.Managers
{
    public class MetaSkillManager : Singleton<MetaSkillManager>
    {
        /// <summary>
        /// Signature of the parameterless notification raised at the end of a successful
        /// TryRefundAllMetaSkills.
        /// </summary>
        public delegate void OnRefundMetaSkillPointsEventHandler();

        public event OnRefundMetaSkillPointsEventHandler OnRefundMetaSkillPointsEvent;

        /// <summary>
        /// One powerup dictionary per side and deck slot, chosen by GetPowerUpDictionary; all six
        /// stay null until Init runs.
        /// </summary>
        private Dictionary<PowerupManager.PowerupList, PowerupInfo> _powerupValuesAllyDeck0 = null;
        private Dictionary<PowerupManager.PowerupList, PowerupInfo> _powerupValuesAllyDeck1 = null;
        private Dictionary<PowerupManager.PowerupList,PowerupInfo> _powerupValuesAllyDeck2 = null;
        private Dictionary<PowerupManager.PowerupList, PowerupInfo> _powerupValuesEnemyDeck0 = null;
        private Dictionary<PowerupManager.PowerupList, PowerupInfo> _powerupValuesEnemyDeck1 = null;
        private Dictionary<PowerupManager.PowerupList, PowerupInfo> _powerupValuesEnemyDeck2 = null;

        public MetaSkillManager()
        {

        }

        /// <summary>
        /// Rebuilds all six dictionaries, so any powerup state computed earlier is discarded. The
        /// handler is removed before it is added, so repeated Init calls leave exactly one
        /// subscription; removing a handler that was never added does nothing.
        /// </summary>
        public void Init()
        {
            InitPWValues(ref _powerupValuesAllyDeck0);
            InitPWValues(ref _powerupValuesAllyDeck1);
            InitPWValues(ref _powerupValuesAllyDeck2);
            InitPWValues(ref _powerupValuesEnemyDeck0);
            InitPWValues(ref _powerupValuesEnemyDeck1);
            InitPWValues(ref _powerupValuesEnemyDeck2);

            Singleton<BehaviourModifiersManager>.Instance.OnComputeGlobalPassiveModifiers -= OnComputeGlobalPassiveModifiersHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnComputeGlobalPassiveModifiers += OnComputeGlobalPassiveModifiersHandler;
        }
        /// <summary>
        /// Returns -1 when the node index is outside the economy list or the level is past the last
        /// price. With five prices, level 5 (fully bought) gives -1.
        /// </summary>
        public CocInt GetMetaSkillPriceAtLevel(int metaSkillIndex, int level)
        {
            if (metaSkillIndex < 0 || metaSkillIndex >= Singleton<EconomyManager>.Instance.GetMetaSkillsCount() || level >= Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkillIndex).Prices.Length)
                return new CocInt(-1);

            return Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkillIndex).Prices[level];
        }

        public CocInt GetMetaSkillPriceForNextLevel(int metaSkillIndex)
        {
            // Levels count purchases, so the current level indexes the next price: a node at level
            // 0 costs Prices[0], and one at level 2 costs Prices[2].
            return GetMetaSkillPriceAtLevel(metaSkillIndex, Singleton<UserManager>.Instance.MetaSkillState[metaSkillIndex]);
        }

        /// <summary>
        /// A negative dependency marks a node with no prerequisite; otherwise the prerequisite node
        /// needs at least one purchased level.
        /// </summary>
        public bool IsMetaSkillAvailable(int metaSkillIndex)
        {
            int nodeDependency = Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkillIndex).Dependency;

            if (nodeDependency < 0)
                return true;

            if (Singleton<UserManager>.Instance.MetaSkillState[nodeDependency] <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Fails when the node is maxed out (the -1 price), when prestige points are below the
        /// price (an exact balance is enough), or when the prerequisite is unmet.
        /// </summary>
        public bool CanBuyMetaSkill(int metaSkillIndex)
        {
            CocInt metaSkillPrice = GetMetaSkillPriceForNextLevel(metaSkillIndex);

            if (metaSkillPrice < 0)
                return false;

            if (Singleton<UserManager>.Instance.PrestigePoints >= metaSkillPrice && IsMetaSkillAvailable(metaSkillIndex))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// The price is read before the level is incremented. After the increment, Values[level -
        /// 1] is the value of the level just bought, and that value is sent to analytics. Modifiers
        /// are recomputed after the state change so the handler sees the new level.
        /// </summary>
        public bool TryToBuyMetaSkill(int metaSkillIndex)
        {
            if (CanBuyMetaSkill(metaSkillIndex))
            {
                CocInt price = GetMetaSkillPriceForNextLevel(metaSkillIndex);;

                Singleton<GameBuilderManager>.Instance.UpdatePrestigePoints(-price,false);
                Singleton<UserManager>.Instance.MetaSkillState[metaSkillIndex]++;

                Singleton<LeaderboardAchievementsManager>.Instance.CheckAchievement(LeaderboardAchievementsManager.Achieve.SacredTree);

                Singleton<LeaderboardAchievementsManager>.Instance.CheckAchievement(LeaderboardAchievementsManager.Achieve.GearUp);

                Singleton<BehaviourModifiersManager>.Instance.ComputeGlobalPassiveModifiers();

                Singleton<PluginsTemplate.Managers.AnalyticsManager>.Instance.SendEventTreePoints(price,
                    Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkillIndex).Values[Singleton<UserManager>.Instance.MetaSkillState[metaSkillIndex]-1],
                    Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkillIndex).Type
                    );

                return true;
            }
    

            return false;
        }

        public CocInt GetRefundPrice()
        {
            // Hard-currency cost of a refund: prestige paid into the refundable nodes times the
            // global factor, e.g. 200 paid with a factor of 0.5 gives 100.
            return GetPriceToRefund() * (float)(EconomyManager.GlobalParameters.MetaSkillTreeRefundPriceFactor);
        }

        public CocInt GetPriceToRefund()
        {
            CocInt paidForRefunds = new CocInt(0);
            // Sums Prices[0..level-1] of every node after the first tree node, which is the
            // total paid for the levels a refund resets. Powerup blocks are never included.
            for (int i = GetFirstMetaSkillAfterPowerUps() + 1; i < Singleton<UserManager>.Instance.MetaSkillState.Count; ++i)
            {
                for (int j = 0; j < Singleton<UserManager>.Instance.MetaSkillState[i]; ++j)
                {
                    paidForRefunds += Singleton<EconomyManager>.Instance.GetMetaSkills(i).Prices[j];
                }
            }

            return paidForRefunds;
        }

        public bool CanRefundAllMetaSkills()
        {
            CocInt refundPrice = GetRefundPrice();
            // Both bounds are strict: nothing to refund gives false, and so does a hard-currency
            // balance exactly equal to the cost.
            if (refundPrice > 0 && refundPrice < Singleton<UserManager>.Instance.Resource3Hard)
                return true;

            return false;
        }

        public bool TryRefundAllMetaSkills()
        {
            // Order matters here: GetPriceToRefund reads the current levels, so prestige must be
            // returned before the loop zeroes them, or the returned amount would be 0.
            if (CanRefundAllMetaSkills())
            {
                int firstMetaSkillAfterPwrUps = GetFirstMetaSkillAfterPowerUps();
                Singleton<GameBuilderManager>.Instance.UpdateResource3Hard(-GetRefundPrice(),"MetaPointsRefund");              
                Singleton<GameBuilderManager>.Instance.UpdatePrestigePoints(GetPriceToRefund(), false);

                // Index 24 is skipped, matching GetPriceToRefund's sum, which starts at 25; that
                // node keeps its level and its cost is not returned.
                for (int i = GetFirstMetaSkillAfterPowerUps(); i < Singleton<UserManager>.Instance.MetaSkillState.Count; ++i)
                    if (i != firstMetaSkillAfterPwrUps)
                        Singleton<UserManager>.Instance.MetaSkillState[i] = 0;

                // Recomputes passives so the cleared levels stop contributing, then tells
                // listeners the refund happened.
                Singleton<BehaviourModifiersManager>.Instance.ComputeGlobalPassiveModifiers();
                NotifyOnRefundMetaSkillPoints();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Looks up one powerup's settings for a side and deck, returning null when the key is
        /// absent. Every dictionary built by InitPWValues holds all four powerups.
        /// </summary>
        public PowerupInfo GetAllyPowerupValues(PowerupManager.PowerupList powerupType, int deckInd)
        {
            var powerupDict = GetPowerUpDictionary(deckInd, true);

            if (powerupDict.ContainsKey(powerupType) == false)
                return null;
            else
                return powerupDict[powerupType];
        }

        public PowerupInfo GetEnemyPowerupValues(PowerupManager.PowerupList powerupType, int deckInd)
        {
            var powerupDict = GetPowerUpDictionary(deckInd, false);

            if (powerupDict.ContainsKey(powerupType) == false)
                return null;
            else
                return powerupDict[powerupType];
        }

        /// <summary>
        /// Returns the powerup marked active for the deck. After RecalculatePowerupValues at most
        /// one entry is active, so enumeration order does not decide the result; null when none is
        /// active.
        /// </summary>
        public PowerupInfo GetAllyPowerupValues(int deckInd)
        {
            var powerupDict = GetPowerUpDictionary(deckInd, true);

            foreach (var pwrDict in powerupDict)
            {
                if (pwrDict.Value.Initialized)
                    return pwrDict.Value;
            }

            return null;
        }

        public PowerupInfo GetEnemyPowerupValues(int deckInd)
        {
            var powerupDict = GetPowerUpDictionary(deckInd, false);

            foreach (var pwrDict in powerupDict)
            {
                if (pwrDict.Value.Initialized)
                    return pwrDict.Value;
            }

            return null;
        }

        /// <summary>
        /// Key counterpart of the active-powerup lookup, giving NONE when no entry is active.
        /// </summary>
        public PowerupManager.PowerupList GetAllyPowerupKey(int deckInd)
        {
            var powerupDict = GetPowerUpDictionary(deckInd, true);

            foreach (var pwrDict in powerupDict)
            {
                if (pwrDict.Value.Initialized)
                    return pwrDict.Key;
            }

            return PowerupManager.PowerupList.NONE;
        }

        public PowerupManager.PowerupList GetEnemyPowerupKey(int deckInd)
        {
            var powerupDict = GetPowerUpDictionary(deckInd, false);

            foreach (var pwrDict in powerupDict)
            {
                if (pwrDict.Value.Initialized)
                    return pwrDict.Key;
            }

            return PowerupManager.PowerupList.NONE;
        }

        /// <summary>
        /// Level 0 means not owned and yields 0; otherwise values are stored one per level, so
        /// level 3 reads Values[2].
        /// </summary>
        public float GetSkillValueAtCurrentLevel(int metaSkill)
        {
            int level = Singleton<UserManager>.Instance.MetaSkillState[metaSkill];
            if (level == 0)
                return 0.0f;
            else
                return Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkill).Values[level - 1];
        }

        /// <summary>
        /// Same mapping as GetSkillValueAtCurrentLevel but for a caller-given level, e.g. to
        /// preview the next level.
        /// </summary>
        public float GetSkillValueAtLevel(int metaSkill, int level)
        {
            if (level == 0)
                return 0.0f;
            else
                return Singleton<EconomyManager>.Instance.GetMetaSkills(metaSkill).Values[level - 1];
        }


        /// <summary>
        /// Exact, case-sensitive match on the four names, giving -1 for anything else;
        /// RecalculatePowerupValues compares names case-insensitively instead.
        /// </summary>
        public int GetIndexPowerUpByName(string name)
        {
            switch (name)
            {
                case "METEOR_POWERUP":
                    return 0;
                case "POND_POISON_POWERUP":
                    return 1;
                case "RESURRECTION_POWERUP":
                    return 2;
                case "DIVINE_HEALING_POWERUP":
                    return 3;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Any deck index other than 0 or 1, including negatives, resolves to the deck 2
        /// dictionary.
        /// </summary>
        private Dictionary<PowerupManager.PowerupList, PowerupInfo> GetPowerUpDictionary(int deckInd, bool isAlly)
        {
            if (isAlly == true)
            {
                if (deckInd == 0)
                    return _powerupValuesAllyDeck0;
                else if (deckInd == 1)
                    return _powerupValuesAllyDeck1;

                return _powerupValuesAllyDeck2;
            }
            else 
            {
                if (deckInd == 0)
                    return _powerupValuesEnemyDeck0;
                else if (deckInd == 1)
                    return _powerupValuesEnemyDeck1;

                return _powerupValuesEnemyDeck2; 
            }
        }

        /// <summary>
        /// An empty name deactivates every powerup in the deck. Any other name turns all four off
        /// and then switches on and fills only the one it matches, so an unknown name leaves the
        /// deck with none active. Base numbers come from the powerup's block in the meta skill
        /// list, and each affinity multiplier adds a proportion: a base cooldown of 10 with
        /// multiplier 0.2 becomes 12.
        /// </summary>
        public void RecalculatePowerupValues(int deckInd, bool isAlly, string powerUp, int powerUpLevel)
        {
            Dictionary<PowerupManager.PowerupList, PowerupInfo> pwDict = GetPowerUpDictionary(deckInd, isAlly);

            if (powerUp == string.Empty)
            {
                if (pwDict != null)
                    foreach (PowerupInfo pwInfo in pwDict.Values)
                        pwInfo.Initialized = false;
                return;
            }

            // Clearing all four flags first keeps at most one powerup active per deck.
            pwDict[PowerupManager.PowerupList.METEOR_POWERUP].Initialized = false;
            pwDict[PowerupManager.PowerupList.POND_POISON_POWERUP].Initialized = false;
            pwDict[PowerupManager.PowerupList.DIVINE_HEALING_POWERUP].Initialized = false;
            pwDict[PowerupManager.PowerupList.RESURRECTION_POWERUP].Initialized = false;

            DocMetaSkill metaSkillDoc;
            if (string.Compare(powerUp, PowerupManager.PowerupList.METEOR_POWERUP.ToString(),StringComparison.OrdinalIgnoreCase) == 0)
            {
                PowerupInfo pw = pwDict[PowerupManager.PowerupList.METEOR_POWERUP];
                pw.Initialized = true;
                // The level offsets into the powerup's six-entry block; Meteor at level 2 reads
                // index 2, and Pond Poison at level 2 reads index 8.
                metaSkillDoc = Singleton<EconomyManager>.Instance.GetMetaSkills(GetPowerupIndexInMetaSkillList(PowerupManager.PowerupList.METEOR_POWERUP, powerUpLevel));
                // Meteor's values are area, cooldown and two effect values, and multipliers 0 to 3
                // scale them in that same order.
                pw.Area = metaSkillDoc.Values[0];
                pw.CooldownDuration = metaSkillDoc.Values[1];

                // A fresh array each time keeps the multiplier additions from compounding across
                // recalculations.
                pw.Values = new float[] { metaSkillDoc.Values[2], metaSkillDoc.Values[3] };
                List<float> multipliers = Singleton<HeroesManager>.Instance.AffinitySkill(PowerupManager.PowerupList.METEOR_POWERUP.ToString());
                pw.Area += pw.Area * multipliers[0];
                pw.CooldownDuration += pw.CooldownDuration * multipliers[1];
                pw.Values[0] += pw.Values[0] * multipliers[2];
                pw.Values[1] += pw.Values[1] * multipliers[3];
            }
            else if ((string.Compare(powerUp, PowerupManager.PowerupList.POND_POISON_POWERUP.ToString(), StringComparison.OrdinalIgnoreCase)) == 0)
            {
                PowerupInfo pw = pwDict[PowerupManager.PowerupList.POND_POISON_POWERUP];
                pw.Initialized = true;
                metaSkillDoc = Singleton<EconomyManager>.Instance.GetMetaSkills(GetPowerupIndexInMetaSkillList(PowerupManager.PowerupList.POND_POISON_POWERUP, powerUpLevel));
                // Pond Poison has a fixed area of 5. Its first stored value is the active
                // duration, so multipliers[0] scales duration rather than area.
                pw.Area = 5.0f;
                pw.ActiveDuration = metaSkillDoc.Values[0];
                pw.CooldownDuration = metaSkillDoc.Values[1];

                pw.Values = new float[] { metaSkillDoc.Values[2], metaSkillDoc.Values[3] };
                List<float> multipliers = Singleton<HeroesManager>.Instance.AffinitySkill(PowerupManager.PowerupList.POND_POISON_POWERUP.ToString());
                pw.ActiveDuration += pw.ActiveDuration * multipliers[0];
                pw.CooldownDuration += pw.CooldownDuration * multipliers[1];
                pw.Values[0] += pw.Values[0] * multipliers[2];
                pw.Values[1] += pw.Values[1] * multipliers[3];
            }
            else if ((string.Compare(powerUp, PowerupManager.PowerupList.DIVINE_HEALING_POWERUP.ToString(), StringComparison.OrdinalIgnoreCase)) == 0)
            {
                PowerupInfo pw = pwDict[PowerupManager.PowerupList.DIVINE_HEALING_POWERUP];
                pw.Initialized = true;
                metaSkillDoc = Singleton<EconomyManager>.Instance.GetMetaSkills(GetPowerupIndexInMetaSkillList(PowerupManager.PowerupList.DIVINE_HEALING_POWERUP, powerUpLevel));
                // Divine Healing's values are cooldown and one effect value, scaled by multipliers
                // 0 and 1.
                pw.CooldownDuration = metaSkillDoc.Values[0];
                pw.Values = new float[] { metaSkillDoc.Values[1] };

                List<float> multipliers = Singleton<HeroesManager>.Instance.AffinitySkill(PowerupManager.PowerupList.DIVINE_HEALING_POWERUP.ToString());
                pw.CooldownDuration += pw.CooldownDuration * multipliers[0];
                pw.Values[0] += pw.Values[0] * multipliers[1];
            }
            else if (string.Compare(powerUp, PowerupManager.PowerupList.RESURRECTION_POWERUP.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                PowerupInfo pw = pwDict[PowerupManager.PowerupList.RESURRECTION_POWERUP];
                pw.Initialized = true;
                metaSkillDoc = Singleton<EconomyManager>.Instance.GetMetaSkills(GetPowerupIndexInMetaSkillList(PowerupManager.PowerupList.RESURRECTION_POWERUP, powerUpLevel));
                // Resurrection uses the same two-value layout and two multipliers as Divine
                // Healing.
                pw.CooldownDuration = metaSkillDoc.Values[0];
                pw.Values = new float[] { metaSkillDoc.Values[1] };


                List<float> multipliers = Singleton<HeroesManager>.Instance.AffinitySkill(PowerupManager.PowerupList.RESURRECTION_POWERUP.ToString());
                pw.CooldownDuration += pw.CooldownDuration * multipliers[0];
                pw.Values[0] += pw.Values[0] * multipliers[1];
            }
        }

        /// <summary>
        /// Replays every owned tree node from index 24 on, passing its type and current-level value
        /// to RunMetaSkill; powerup blocks and nodes at level 0 are skipped.
        /// </summary>
        private void OnComputeGlobalPassiveModifiersHandler(BehaviourModifiersManager sender, EventArgs e)
        {
            for (int i = GetFirstMetaSkillAfterPowerUps(); i < Singleton<UserManager>.Instance.MetaSkillState.Count; i++)
                if (Singleton<UserManager>.Instance.MetaSkillState[i] > 0)
                    Singleton<BehaviourModifiersManager>.Instance.RunMetaSkill(Singleton<EconomyManager>.Instance.GetMetaSkills(i).Type, GetSkillValueAtCurrentLevel(i), true);
        }

        /// <summary>
        /// Blocks are six entries apart, so the result is offset plus level; a powerup outside the
        /// four known ones returns -1 whatever the level.
        /// </summary>
        private int GetPowerupIndexInMetaSkillList(PowerupManager.PowerupList popwerup, int level)
        {
            int offset = 0;
            switch(popwerup)
            {
                case PowerupManager.PowerupList.METEOR_POWERUP:
                    offset = 0;
                    break;
                case PowerupManager.PowerupList.POND_POISON_POWERUP:
                    offset = 6;
                    break;
                case PowerupManager.PowerupList.DIVINE_HEALING_POWERUP:
                    offset = 12;
                    break;
                case PowerupManager.PowerupList.RESURRECTION_POWERUP:
                    offset = 18;
                    break;
                default:
                    return -1;
            }

            return offset + (int)level;
        }

        public int GetFirstMetaSkillAfterPowerUps()
        {
            // 24 is where the four six-entry powerup blocks end, matching offsets 0, 6, 12 and 18
            // in GetPowerupIndexInMetaSkillList.
            return 24;
        }
        private void NotifyOnRefundMetaSkillPoints()
        {
            // Invoking an event with no subscribers would throw, hence the null check.
            if (OnRefundMetaSkillPointsEvent != null)
                OnRefundMetaSkillPointsEvent();
        }

        /// <summary>
        /// Takes the field by ref because it assigns a new dictionary to it. Seeding all four keys
        /// lets RecalculatePowerupValues index them directly without a missing-key failure.
        /// </summary>
        private void InitPWValues(ref Dictionary<PowerupManager.PowerupList, PowerupInfo> pwValues)
        {
            pwValues = new Dictionary<PowerupManager.PowerupList, PowerupInfo>();
            
            pwValues.Add(PowerupManager.PowerupList.METEOR_POWERUP, new PowerupInfo());
            pwValues.Add(PowerupManager.PowerupList.POND_POISON_POWERUP, new PowerupInfo());
            pwValues.Add(PowerupManager.PowerupList.DIVINE_HEALING_POWERUP, new PowerupInfo());
            pwValues.Add(PowerupManager.PowerupList.RESURRECTION_POWERUP, new PowerupInfo());
        }
    }
}
