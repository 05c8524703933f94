/*
 * Computes the soft-currency reward for a cleared stage and rolls an optional critical bonus on
 * top of it. The stage reward is scaled by several modifier factors and is paid either in one go
 * or in pieces, where the last piece makes up whatever is still owed so the pieces add up to the
 * total. Init must run first because it builds the weighted crit table. DetermineCritHit then
 * fills the shared CritReward, and ActivateCritReward grants what it holds.
 */
#region NAMESPACES

using System.Collections.Generic;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using UnityEngine;

#endregion

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// Reached through the Singleton base, so every caller shares the same running totals and crit
    /// state.
    /// </summary>
    public class BattleRewardManager : Singleton<BattleRewardManager>
    {
        /// <summary>
        /// Running sum of the pieces paid by GiveBasicReward, zeroed only in Init; the last piece
        /// subtracts it from the total.
        /// </summary>
        private CocInt _accumulatedReward;
        /// <summary>
        /// Sum of the basic rewards that a DOUBLE_REWARD crit was applied to; it is only added to,
        /// and is zeroed in Init.
        /// </summary>
        private CocInt _accumulatedRewardCritic;

        /// <summary>
        /// One instance reused for every roll: DetermineCritHit writes it, ActivateCritReward reads
        /// it and fills in amount, and CritRewardInfo exposes it.
        /// </summary>
        private CritReward _critReward  = new CritReward();

        /// <summary>
        /// Weights indexed by CritRewardType value 0 to 5, so their order must match the enum.
        /// </summary>
        private List<int> _rewardProbability;
        /// <summary>
        /// Sum of the _rewardProbability weights, recomputed by each InitRandomLists call.
        /// </summary>
        private int _totalItemProbability;

        /// <summary>
        /// Values 0 to 5 are also indexes into _rewardProbability; NULL marks a roll with no crit.
        /// </summary>
        public enum CritRewardType
        {
            NULL = -1,
            ITEM_APPLE          = 0,
            ITEM_LIFE_POTION_S,
            ITEM_LIFE_POTION_M,
            HARD_CURRENCY,
            DOUBLE_REWARD,
            INVENTORY_ITEM
        }

        public class CritReward
        {
            public CritRewardType                   critRewardType;
            public UserInventory.Items              inventoryItemType;
            public int                              amount;

            /// <summary>
            /// inventoryItemType is left unchanged; it is only read when the type is
            /// INVENTORY_ITEM, and SelectCritReward sets both together.
            /// </summary>
            public void Reset()
            {
                critRewardType  = CritRewardType.NULL;
                amount          = 0;
            }
        }

        #region PROPERTIES
        public CocInt               AccumulatedReward               { get { return _accumulatedReward;  } }
        public CocInt               AccumulatedRewardCritic         { get { return _accumulatedRewardCritic;  } }
        
        public CritReward           CritRewardInfo              { get { return _critReward;     } }
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// INIT BATTLE REWARD MANAGER
        /// </summary>
        public void Init()
        {
            _accumulatedReward          = 0;
            _accumulatedRewardCritic    = 0;

            // Rebuilds the crit weights so that perk modifiers current at Init time are applied.
            InitRandomLists();
        }

        /// <summary>
        /// Multiplies the stage's base reward by three (1 + modifier) factors, e.g. base 1000 with
        /// modifiers 0.2, 0 and 0.5 gives 1000 × 1.2 × 1 × 1.5 = 1800.
        /// </summary>
        public CocInt GetTotalBasicReward(int stage)
        {
            CocInt reward = EconomyManager.Instance.GetRewardForStage(stage);
            reward *= (1 + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemRewardModifier));
            reward *= (1 + OfferingManager.Instance.TemporalBonusReward);
            reward *= (1 + BehaviourModifiersManager.Instance.RewardProductionModifierValue);

            return reward;
        }

        /// <summary>
        /// rewardPiecesNumber must be nonzero when lastPiece is false, since it divides the total.
        /// </summary>
        public CocInt GiveBasicReward(int rewardPiecesNumber, bool lastPiece = false)
        {
            // Rewards the stage before the current one; at stage 0 it stays at 0 so the index
            // never goes negative.
            CocInt totalReward  = GetTotalBasicReward((UserManager.Instance.Stage > 0)? UserManager.Instance.Stage - 1 : UserManager.Instance.Stage);
            CocInt reward;

            // Last piece: the total reward has decimals + the 'in game' increments. So we have to adjust the last piece to match the total
            if (lastPiece)
            {
                // Example: a total of 1000 in 4 pieces pays 1000/4 − 1 = 249 for each of three
                // pieces (747), then 1000 − 747 = 253 here, summing to exactly 1000. This assumes
                // _accumulatedReward holds only this sequence's pieces.
                reward  = totalReward - _accumulatedReward;
            }
            else
            {
                // We want to set the final amount on the update, so we count the increment as the last piece
                reward  = ((totalReward / rewardPiecesNumber) - 1);
            }

            // Each piece is credited immediately, so the resource rises step by step.
            GameBuilderManager.Instance.UpdateResource2(reward);
            _accumulatedReward += reward;

            return reward;
        }

        /// <summary>
        /// Pays the whole scaled reward at once and leaves _accumulatedReward untouched.
        /// </summary>
        public CocInt GiveTotalBasicReward(int stage)
        {
            CocInt reward  = GetTotalBasicReward(stage);
            
            GameBuilderManager.Instance.UpdateResource2(reward);

            return reward;
        }

        /// <summary>
        /// Determine if the total has a critical hit
        /// </summary>
        public void DetermineCritHit()
        {
            // Resetting first means a miss leaves the type at NULL, which matches no case in
            // ActivateCritReward, so nothing is granted.
            _critReward.Reset();

            // The integer roll is 0 to 100 inclusive. Example: a base probability of 10 with
            // bonuses summing to 0.5 gives a threshold of 15, so rolls 0 to 15 (16 of 101) hit.
            bool crithit      = (UnityEngine.Random.Range(0, 101) <= EconomyManager.Instance.BattleRewardCriticalHit.BattleRewardCritProbability * (1 + OfferingManager.Instance.TemporalBonusCritic + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticProbModifier)));

            if (crithit)
            {
                AudioManager.Instance.PlayAudio(Sounds.AudioTotemCrit);
                SelectCritReward();
            }
        }

        /// <summary>
        /// Grants whatever the last DetermineCritHit chose and records the granted amount. Only
        /// DOUBLE_REWARD changes the caller's reward through ref.
        /// </summary>
        public void ActivateCritReward(ref CocInt reward)
        {
            switch (_critReward.critRewardType)
            {
                case CritRewardType.ITEM_APPLE:
                    // The cast to int truncates, so 10 apples with a 0.25 modifier gives 12.
                    _critReward.amount = (int)(EconomyManager.Instance.BattleRewardCriticalHit.AppleAmount * (1 + BehaviourModifiersManager.Instance.RewardCriticApplesProductionModifierValue));
                    UserManager.Instance.ModifyIdunApples(_critReward.amount, "Totem");
                    break;
                case CritRewardType.ITEM_LIFE_POTION_S:
                    _critReward.amount = EconomyManager.Instance.BattleRewardCriticalHit.LifePotionSAmount;
                    UserManager.Instance.ModifyLifePotionS(_critReward.amount, "Totem");
                    break;
                case CritRewardType.ITEM_LIFE_POTION_M:
                    _critReward.amount = EconomyManager.Instance.BattleRewardCriticalHit.LifePotionMAmount;
                    UserManager.Instance.ModifyLifePotionM(_critReward.amount, "Totem");
                    break;
                case CritRewardType.HARD_CURRENCY:
                    // Three modifiers are added inside a single factor rather than multiplied,
                    // e.g. 5 × (1 + 0.1 + 0.2 + 0) = 6 after truncation.
                    _critReward.amount = (int) (EconomyManager.Instance.BattleRewardCriticalHit.HardCurrencyAmount * (1 + BehaviourModifiersManager.Instance.ResRewardHCModifierValue + BehaviourModifiersManager.Instance.RewardCriticHCProductionModifierValue + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticHardCurrencyModifier)));
                    GameBuilderManager.Instance.UpdateResource3Hard(_critReward.amount, "Totem");
                    break;
                case CritRewardType.DOUBLE_REWARD:
                    int totalBasicReward;
                    // The CocInt is converted through its text. If parsing fails, for instance
                    // when the value exceeds int range, totalBasicReward stays 0 and no extra
                    // currency is paid.
                    int.TryParse(reward.ToString(), out totalBasicReward);
                    // Example: a basic reward of 500 with modifiers 0.1 and 0 pays an extra 550.
                    _critReward.amount = (int) (totalBasicReward * (1 + BehaviourModifiersManager.Instance.RewardCriticC2ProductionModifierValue + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticCurrency2Modifier)));
                    GameBuilderManager.Instance.UpdateResource2(_critReward.amount);
                    _accumulatedRewardCritic += reward;
                    // The caller's copy becomes 1.1 times the original (500 becomes 550), separate
                    // from the amount paid above.
                    reward                  = reward * 1.1f;
                    break;
                case CritRewardType.INVENTORY_ITEM:
                    _critReward.amount = EconomyManager.Instance.BattleRewardCriticalHit.InventoryItemAmount;
                    UserManager.Instance.ModifyUserInventoryItem(_critReward.inventoryItemType, _critReward.amount, "Totem");
                    // The inventory change is announced after the item count has been modified.
                    EconomyManager.Instance.NotifyOnInventoryItemChanged();
                    break;

            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Select which reward is awarded
        /// </summary>
        private void SelectCritReward()
        {
            // The weighted index is cast straight to the enum, which relies on the list order in
            // InitRandomLists.
            _critReward.critRewardType    = (CritRewardType) SelectRandomReward(_rewardProbability, _totalItemProbability);
            if (_critReward.critRewardType == CritRewardType.INVENTORY_ITEM)
            {
                // The item is picked at crit time, so ActivateCritReward grants the item chosen
                // here.
                _critReward.inventoryItemType = (UserInventory.Items)SelectRandomInventoryItem();
            }
        }

        /// <summary>
        /// Random function to see which reward is selected
        /// </summary>
        /// <param name="randomList"></param>
        /// <param name="totalProbability"></param>
        /// <returns></returns>
        private int SelectRandomReward(List<int> randomList, int totalProbability)
        {
            // The integer Range excludes its maximum, so r runs from 1 to total − 1. The loop
            // returns the first index whose running sum reaches r, e.g. weights 10, 20, 30 with r
            // = 25 give index 1.
            int r = Random.Range(1, totalProbability);
            int accumulatedProb = 0;
            for (int i=0; i<randomList.Count;++i)
            {
                accumulatedProb += randomList[i];
                if(r <= accumulatedProb)return i;
            }
            // Returns the last index if no running sum reaches r.
            return randomList.Count-1;
        }

        /// <summary>
        /// Select a random inventory item
        /// </summary>
        /// <returns></returns>
        private int SelectRandomInventoryItem()
        {
            // Uses two passes over the collectibles: the first sums per-rarity weights, the second
            // walks down from a roll until it goes negative. Collectibles of any other rarity
            // weigh 0 and are never picked. The returned index is used directly as a
            // UserInventory.Items value.
            int collectiblesCount = EconomyManager.Instance.GetCollectiblesCount();
            int totalProbability = 0;

            for (int i = 0; i < collectiblesCount; ++i)
            {
                DocCollectible collectible = EconomyManager.Instance.GetCollectible(i);

                if (collectible.Rarity == DocCollectible.Rarities.DOC_COLLECTIBLE_RARITY_NORMAL)
                {
                    totalProbability += EconomyManager.GlobalParameters.TotemCollectibleNormalProb;
                }
                else if (collectible.Rarity == DocCollectible.Rarities.DOC_COLLECTIBLE_RARITY_RARE)
                {
                    totalProbability += EconomyManager.GlobalParameters.TotemCollectibleRareProb;
                }
                else if (collectible.Rarity == DocCollectible.Rarities.DOC_COLLECTIBLE_RARITY_UNIQUE)
                {
                    totalProbability += EconomyManager.GlobalParameters.TotemCollectibleUniqueProb;
                }
            }
            // Rolls in [0, total). Example: weights 60, 30, 10 with r = 75 give 15, then −15, so
            // index 1 is chosen.
            int r = Random.Range(0, totalProbability);
            for (int i = 0; i < collectiblesCount; ++i)
            {
                DocCollectible collectible = EconomyManager.Instance.GetCollectible(i);
                int localProb = 0;
                if (collectible.Rarity == DocCollectible.Rarities.DOC_COLLECTIBLE_RARITY_NORMAL)
                {
                    localProb = EconomyManager.GlobalParameters.TotemCollectibleNormalProb;
                }
                else if (collectible.Rarity == DocCollectible.Rarities.DOC_COLLECTIBLE_RARITY_RARE)
                {
                    localProb =  EconomyManager.GlobalParameters.TotemCollectibleRareProb;
                }
                else if (collectible.Rarity == DocCollectible.Rarities.DOC_COLLECTIBLE_RARITY_UNIQUE)
                {
                    localProb = EconomyManager.GlobalParameters.TotemCollectibleUniqueProb;
                }
                r -= localProb;
                if (r < 0)
                {
                    return i;
                }
            }
            // Returns the last collectible if the loop finds none.
            return collectiblesCount - 1;
        }

        /// <summary>
        /// Function to init the random lists
        /// </summary>
        private void InitRandomLists()
        {
            // Reset so that repeated Init calls do not add onto an earlier sum.
            _totalItemProbability = 0;

            // The list is built only once. Later calls overwrite entries 0 to 3, while entries 4
            // and 5 keep their first values.
            if(_rewardProbability == null)
            {
                _rewardProbability = new List<int>
                    {
                        EconomyManager.Instance.BattleRewardCriticalHit.AppleProbability,
                        EconomyManager.Instance.BattleRewardCriticalHit.LifePotionSProbability,
                        EconomyManager.Instance.BattleRewardCriticalHit.LifePotionMProbability,
                        EconomyManager.Instance.BattleRewardCriticalHit.HardCurrencyProbability,
                        EconomyManager.Instance.BattleRewardCriticalHit.DoubleRewardProbability,
                        EconomyManager.Instance.BattleRewardCriticalHit.InventoryItemProbability
                    };
            }

            // Index 3 is HARD_CURRENCY. A probability of 20 with a perk of 0.5 becomes 30.
            int productProb = (int) (EconomyManager.Instance.BattleRewardCriticalHit.HardCurrencyProbability * (1 + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticHardCurrencyProbModifier)));
            _rewardProbability [3] = productProb;

            productProb = (int) (EconomyManager.Instance.BattleRewardCriticalHit.AppleProbability * (1 + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticApplesProbModifier)));
            _rewardProbability [0] = productProb;

            productProb = (int) (EconomyManager.Instance.BattleRewardCriticalHit.LifePotionSProbability * (1 + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticLifePotionProbModifier)));
            _rewardProbability [1] = productProb;

            // Both potion sizes use the same life-potion perk modifier.
            productProb = (int) (EconomyManager.Instance.BattleRewardCriticalHit.LifePotionMProbability * (1 + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkTotemCriticLifePotionProbModifier)));
            _rewardProbability [2] = productProb;

            for (int i=0; i<_rewardProbability.Count; ++i)
            {
                _totalItemProbability += _rewardProbability[i];
            }
        }

        #endregion
    }
}
