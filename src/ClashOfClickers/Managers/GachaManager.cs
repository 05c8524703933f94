/*
 * Sells gacha draws to the player: it checks the cooldown, checks and deducts the price in the
 * gacha's currency, draws weighted rewards, grants each one and records the shot. Gacha
 * definitions, prices, weights and cooldowns come from EconomyManager, while balances, last-use
 * times and shot counts live in UserManager, and balance changes go through GameBuilderManager.
 * Init must run before Update does anything; it fills per-gacha caches of availability and
 * affordability. Update then polls on a short timer and raises change events only when a cached
 * flag flips. A reward set with SetNextReward replaces the raffle for the next single shot.
 */
using System;
using System.Collections.Generic;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace ClashOfClickers.Managers
{
    public class GachaManager : Singleton<GachaManager>
    {
        /// <summary>
        /// Seconds between polls in Update, measured against Time.time.
        /// </summary>
        private float _updateCoolDown = 1.0f;
        [SerializeField] private Sprite[] _currencyIcons;
        [SerializeField] private Sprite[] _stoneSprites;
        [SerializeField] private Sprite[] _shopBackgroundSprites;

        /// <summary>
        /// Values are cast from the gacha document's Currency integer, so their order must match
        /// the data; FREE is 0, which IsFreeGacha tests directly.
        /// </summary>
        public enum GachaCurrency
        {
            FREE,
            SOFT1,
            SOFT2,
            HARD1,
            SOULS
        }

        /// <summary>
        /// Cast from a reward's Type integer, so the order must match the economy data.
        /// </summary>
        public enum GachaRewardType
        {
            HERO,
            HARD_CURRENCY,
            ITEM,
            SOFT2,
            INVENTORY_ITEM
        }

        /// <summary>
        /// Used to read SubType when a reward's Type is ITEM.
        /// </summary>
        public enum GachaRewardItemType
        {
            APPLES,
            LIFE_POTION_SMALL,
            LIFE_POTION_MEDIUM,
            LIFE_POTION_LARGE
        }

        /// <summary>
        /// Set only after a successful purchase.
        /// </summary>
        private int _lastBoughtGachaIndex;
        /// <summary>
        /// Replaced by a new list on each successful purchase and null before the first;
        /// TryToBuyGacha returns this same list instance.
        /// </summary>
        private List<DocGachaReward> _lastRewards;
        /// <summary>
        /// Time.time of the last poll; it starts at 0, so the first poll runs once Time.time passes
        /// the cooldown.
        /// </summary>
        private float _lastUpdateT;

        /// <summary>
        /// Indexed by gacha index and sized once in Init from GetGachasCount; the polling loops
        /// assume that count still matches the array length.
        /// </summary>
        private bool[] _cacheGachasAvailable;
        private bool[] _cacheGachasAffordable;
        private bool _initialized = false;

        /// <summary>
        /// Consumed by the next shot in TryToBuyGacha: copied, then cleared, so it covers one shot
        /// only, and later shots of a multiple purchase use the raffle.
        /// </summary>
        private DocGachaReward _riggedNextReward;

        public delegate void
            OnGachaAvailabilityChangeEventHandler(object sender, ClashOfClickers.Event.GachaAvailabilityChangeEventArgs e);

        public event OnGachaAvailabilityChangeEventHandler OnGachaAvailabilityChange;

        public delegate void
            OnGachaAffordabilityChangeEventHandler(object sender, ClashOfClickers.Event.GachaAvailabilityChangeEventArgs e);

        public event OnGachaAffordabilityChangeEventHandler OnGachaAffordabilityChange;

        public delegate void OnGachaRewardGivenEventHandler(object sender, EventArgs e, DocGachaReward reward);

        public event OnGachaRewardGivenEventHandler OnGachaRewardGiven;

        public Sprite[] CurrencyIcons
        {
            get { return this._currencyIcons; }
        }

        public Sprite[] StoneSprites
        {
            get { return this._stoneSprites; }
        }

        public Sprite[] ShopBackgroundSprites
        {
            get { return this._shopBackgroundSprites; }
        }

        /// <summary>
        /// When true, GetGachaPrice returns 0 for single shots; GetGachaPriceMultiple ignores it,
        /// and nothing in this class resets it.
        /// </summary>
        public bool FreeBuyOneGacha { get; set; }

        public int LastBoughtGachaIndex
        {
            get { return this._lastBoughtGachaIndex; }
        }

        public List<DocGachaReward> LastRewards
        {
            get { return this._lastRewards; }
        }

        /// <summary>
        /// Unity per-frame callback; does nothing until Init has set _initialized.
        /// </summary>
        void Update()
        {
            if (!this._initialized)
                return;

            // With a 1.0 cooldown and a last poll at 10.0, the next poll runs on the first frame
            // after Time.time exceeds 11.0.
            if (Time.time - this._lastUpdateT > this._updateCoolDown)
            {
                this._lastUpdateT = Time.time;

                this.CheckGachasAvailable();
                this.CheckGachasAffordable();
            }
        }

        /// <summary>
        /// The caches are built before _initialized is set because Update reads them as soon as
        /// that flag is true.
        /// </summary>
        public void Init()
        {
            this.InitCacheGachasAvailable();
            this.InitCacheGachasAffordable();
            this._initialized = true;
        }

        public CocInt GetGachaPrice(int gachaIndex)
        {
            if (this.FreeBuyOneGacha)
            {
                return 0;
            }
            return EconomyManager.Instance.GetGachaPrice(gachaIndex);
        }

        public CocInt GetGachaPriceMultiple(int gachaIndex)
        {
            return EconomyManager.Instance.GetGachaPriceMultiple(gachaIndex);
        }

        /// <summary>
        /// Casts the stored integer straight to the enum, so an out-of-range value gives an unnamed
        /// enum value.
        /// </summary>
        public GachaCurrency GetGachaCurrency(int gachaIndex)
        {
            return (GachaCurrency) EconomyManager.Instance.GetGacha(gachaIndex).Currency;
        }

        /// <summary>
        /// Next availability is the last use plus MinutesCooldown; a last use at 12:00 with a
        /// 30-minute cooldown gives 12:30.
        /// </summary>
        public DateTime GetGachaNextAvailableDate(int gachaIndex)
        {
            double coolDown = EconomyManager.Instance.GetGacha(gachaIndex).MinutesCooldown;
            DateTime dateLatest = UserManager.Instance.GetGachaLastUse(gachaIndex);
            return dateLatest.AddMinutes((double) coolDown);
        }

        public bool IsGachaAvailable(int gachaIndex)
        {
            // Strict comparison, so the gacha becomes available only after that moment, not at it.
            return TimeUtil.Instance.Now() > this.GetGachaNextAvailableDate(gachaIndex);
        }

        public bool HasCooldown(int gachaIndex)
        {
            return !(EconomyManager.Instance.GetGacha(gachaIndex).MinutesCooldown == 0);
        }

        public bool IsFreeGacha(int gachaIndex)
        {
            return EconomyManager.Instance.GetGacha(gachaIndex).Currency == 0;
        }

        /// <summary>
        /// Compares the price with the balance matching the gacha's currency. FREE gachas pass
        /// whatever the price, and a currency value outside the enum returns false. The multiple
        /// price is used when isMultiple is true.
        /// </summary>
        public bool CanBuyGacha(int gachaIndex, bool isMultiple = false)
        {
            GachaCurrency currency =
                (GachaCurrency) EconomyManager.Instance.GetGacha(gachaIndex).Currency;
            CocInt price = (isMultiple) ? this.GetGachaPriceMultiple(gachaIndex) : this.GetGachaPrice(gachaIndex);

            // free gacha
            if (currency == GachaCurrency.FREE)
            {
                return true;
            }

            // soft 1
            if (currency == GachaCurrency.SOFT1)
            {
                return price <= UserManager.Instance.Resource1;

            }

            // soft 2
            if (currency == GachaCurrency.SOFT2)
            {
                return price <= UserManager.Instance.Resource2;
            }

            // hard 1
            if (currency == GachaCurrency.HARD1)
            {
                return price <= UserManager.Instance.Resource3Hard;
            }

            // souls
            if (currency == GachaCurrency.SOULS)
            {
                return price <= UserManager.Instance.PrestigePoints;
            }

            return false;
        }


        /// <summary>
        /// Returns null when the gacha is still cooling down or payment fails; otherwise it pays
        /// once, runs Multiple shots (or one), and grants each reward as it is drawn. After the
        /// loop it records the last use, saves player data and updates the gacha price with the
        /// shot count.
        /// </summary>
        public List<DocGachaReward> TryToBuyGacha(int gachaIndex, bool isMultiple)
        {
            // Short-circuit order means payment is attempted only when the cooldown has passed.
            if (this.IsGachaAvailable(gachaIndex) && TryToPayGacha(gachaIndex, isMultiple))
            {
                DocGacha gachaDoc = EconomyManager.Instance.GetGacha(gachaIndex);
                int numTimes = (isMultiple) ? gachaDoc.Multiple : 1;
                this._lastRewards = new List<DocGachaReward>();

                for (int i = 0; i < numTimes; i++)
                {
                    DocGachaReward reward;
                    if (this._riggedNextReward != null)
                    {
                        // A copy is stored, so the caller's rigged object is not placed in the
                        // result list.
                        reward = this._riggedNextReward.GetCopy();
                        this._riggedNextReward = null;
                    }
                    else
                    {
                        int rewardIndex = this.DoGachaRaffle(gachaIndex, isMultiple, i);
                        // Copied so the per-shot SubType and Count writes below do not change the
                        // economy's reward definition.
                        reward = EconomyManager.Instance.GetGachaReward(gachaIndex, rewardIndex).GetCopy();
                        // Both helpers return the definition's own SubType and Count, so the copy
                        // keeps its stored values.
                        reward.SubType = this.CustomizeSubtypeForReward(gachaIndex, rewardIndex,
                            (GachaRewardType) reward.Type);
                        reward.Count = this.CustomizeCountForReward(gachaIndex, rewardIndex,
                            (GachaRewardType) reward.Type);
                    }

                    this._lastRewards.Add(reward);

                    // Rewards are granted inside the loop, one per shot, before the shot counter
                    // is increased.
                    this.ActivateGachaReward(reward);

                    // Count gacha shot
                    UserManager.Instance.SetGachaNumShots(gachaIndex, UserManager.Instance.GetGachaNumShots(gachaIndex) + 1);

                    // Log event
                    PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventGacha(gachaDoc, reward);
                }

                this._lastBoughtGachaIndex = gachaIndex;
                // Last use is written once after all shots, so a multiple purchase starts one
                // cooldown, not one per shot.
                UserManager.Instance.SetGachaLastUse(gachaIndex, TimeUtil.Instance.Now());
                UserManager.Instance.SavePlayerData(false);
                // Receives numTimes, so a multiple purchase passes gachaDoc.Multiple rather than
                // 1.
                EconomyManager.Instance.UpdateGachaPrice(gachaIndex, numTimes);

                return this._lastRewards;
            }

            return null;
        }

        /// <summary>
        /// The stored reward is copied on use; passing null cancels a pending one.
        /// </summary>
        public void SetNextReward(DocGachaReward docGachaReward)
        {
            this._riggedNextReward = docGachaReward;
        }

        /// <summary>
        /// Builds a short id: hero and inventory rewards use their enum names, ITEM rewards the
        /// GachaRewardItemType name, currencies fixed strings, and unknown types null.
        /// </summary>
        public string GetRewardId(DocGachaReward docGachaReward)
        {
            if ((GachaRewardType) docGachaReward.Type == GachaRewardType.HERO)
            {
                return ((PoolManager.HeroType) docGachaReward.SubType).ToString();
            }
            else if ((GachaRewardType) docGachaReward.Type == GachaRewardType.HARD_CURRENCY)
            {
                return "HC";
            }
            else if ((GachaRewardType)docGachaReward.Type == GachaRewardType.ITEM)
            {
                return ((GachaRewardItemType) docGachaReward.SubType).ToString();
            }
            else if ((GachaRewardType) docGachaReward.Type == GachaRewardType.SOFT2)
            {
                return "Soft2";
            }
            else if ((GachaRewardType) docGachaReward.Type == GachaRewardType.INVENTORY_ITEM)
            {
                return ((UserInventory.Items) docGachaReward.SubType).ToString();
            }

            return null;
        }

        /// <summary>
        /// Draws a reward index as a single non-multiple shot, without paying, granting or touching
        /// the cooldown.
        /// </summary>
        public int GetRandomRewardIndexFromGacha(int gachaIndex)
        {
            int rewardIndex = this.DoGachaRaffle(gachaIndex, false, 0);
            return rewardIndex;
        }

        #region Main methods

        /// <summary>
        /// Re-reads currency and price and calls CanBuyGacha, so the check and the deduction use
        /// the same price. Balances are reduced by passing the negative price; FREE succeeds
        /// without deducting anything.
        /// </summary>
        private bool TryToPayGacha(int gachaIndex, bool isMultiple)
        {
            
            GachaCurrency currency =
                (GachaCurrency) EconomyManager.Instance.GetGacha(gachaIndex).Currency;
            CocInt price = (isMultiple) ? this.GetGachaPriceMultiple(gachaIndex) : this.GetGachaPrice(gachaIndex);

            if (this.CanBuyGacha(gachaIndex, isMultiple))
            {
                // free gacha
                if (currency == GachaCurrency.FREE)
                {
                    return true;
                }

                // soft 1
                if (currency == GachaCurrency.SOFT1)
                {
                    GameBuilderManager.Instance.UpdateResource1(-price, false);
                    return true;
                }

                // soft 2
                if (currency == GachaCurrency.SOFT2)
                {
                    GameBuilderManager.Instance.UpdateResource2(-price, false, false, "Gacha");
                    return true;
                }

                // hard 1
                if (currency == GachaCurrency.HARD1)
                {
                    GameBuilderManager.Instance.UpdateResource3Hard(-price, "Gacha");
                    return true;
                }

                // souls
                if (currency == GachaCurrency.SOULS)
                {
                    GameBuilderManager.Instance.UpdatePrestigePoints(-price, false);
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// For a multiple purchase, if MultipleRewards has an entry for this shot index, the raffle
        /// is limited to those reward indexes; otherwise every reward of the gacha competes.
        /// Weights become cumulative thresholds, e.g. weights 10, 30, 60 give 10, 40, 100 with 100
        /// tickets in total.
        /// </summary>
        private int DoGachaRaffle(int gachaIndex, bool isMultiple, int multipleShotIndex)
        {
            int totalTickets = 0;
            List<int> ticketsPerRewardAccumulated = new List<int>();
            List<int> rewardsIndexInRaffle;

            // Find the rewards raffle
            if (isMultiple && multipleShotIndex < EconomyManager.Instance.GetGacha(gachaIndex).MultipleRewards.Count)
            {
                // Each MultipleRewards entry is a list of reward indexes, so shot 0 can use a
                // different pool from shot 1.
                rewardsIndexInRaffle = EconomyManager.Instance.GetGacha(gachaIndex).MultipleRewards[multipleShotIndex];
            }
            else
            {
                rewardsIndexInRaffle = new List<int>();
                for (int i = 0; i < EconomyManager.Instance.GetGachaRewardsCount(gachaIndex); i++)
                {
                    rewardsIndexInRaffle.Add(i);
                }
            }

            // Compute tickes total and tickest per reward accumulated
            for (int i = 0; i < rewardsIndexInRaffle.Count; i++)
            {
                totalTickets += EconomyManager.Instance.GetGachaReward(gachaIndex, rewardsIndexInRaffle[i]).Weight;
                ticketsPerRewardAccumulated.Add(totalTickets);
            }

            return this.DoRaffle(totalTickets, ticketsPerRewardAccumulated, rewardsIndexInRaffle);
        }

        private int DoRaffle(int totalTickets, List<int> ticketsPerRewardAccumulated, List<int> rewardsIndexInRaffle)
        {
            // The integer Range excludes the maximum, so tickets run from 0 to totalTickets - 1;
            // with thresholds 10, 40, 100, ticket 39 picks the second reward and ticket 40 the
            // third.
            int ticketDrawn = UnityEngine.Random.Range(0, totalTickets);

            for (int i = 0; i < rewardsIndexInRaffle.Count; i++)
            {
                // The first threshold above the ticket wins, so a zero-weight reward shares its
                // threshold with the one before it and is never picked.
                if (ticketDrawn < ticketsPerRewardAccumulated[i])
                {
                    return rewardsIndexInRaffle[i];
                }
            }

            // Reached when no threshold exceeds the ticket, e.g. when every weight is zero, since
            // Range(0, 0) returns 0.
            return -1;
        }

        /// <summary>
        /// Looks up the reward definition again and returns its SubType unchanged; the type
        /// argument is not read.
        /// </summary>
        private int CustomizeSubtypeForReward(int gachaIndex, int rewardIndex, GachaRewardType type)
        {
            var reward = EconomyManager.Instance.GetGachaReward(gachaIndex, rewardIndex);
            return reward.SubType;
        }

        private int CustomizeCountForReward(int gachaIndex, int rewardIndex, GachaRewardType type)
        {
            var reward = EconomyManager.Instance.GetGachaReward(gachaIndex, rewardIndex);
            return reward.Count;
        }

        /// <summary>
        /// Grants a reward according to its Type and then raises OnGachaRewardGiven, which fires
        /// for every reward, including types and subtypes that match no branch.
        /// </summary>
        private void ActivateGachaReward(DocGachaReward reward)
        {
            if ((GachaRewardType) reward.Type == GachaRewardType.HERO)
            {
                // Count is the number of heroes, each added separately with the reward's SubType
                // and Rarity.
                for (int i = 0; i < reward.Count; i++)
                {
                    HeroesManager.Instance.AddHero(reward.SubType, reward.Rarity);
                }
            }
            else if ((GachaRewardType) reward.Type == GachaRewardType.HARD_CURRENCY)
            {
                GameBuilderManager.Instance.UpdateResource3Hard(reward.Count, "Gacha");
            }
            else if ((GachaRewardType) reward.Type == GachaRewardType.ITEM)
            {
                if ((GachaRewardItemType) reward.SubType == GachaRewardItemType.APPLES)
                {
                    UserManager.Instance.ModifyIdunApples(reward.Count, "Gacha");
                }
                else if ((GachaRewardItemType) reward.SubType == GachaRewardItemType.LIFE_POTION_SMALL)
                {
                    UserManager.Instance.ModifyLifePotionS(reward.Count, "Gacha");
                }
                else if ((GachaRewardItemType) reward.SubType == GachaRewardItemType.LIFE_POTION_MEDIUM)
                {
                    UserManager.Instance.ModifyLifePotionM(reward.Count, "Gacha");
                }
            }
            else if ((GachaRewardType) reward.Type == GachaRewardType.SOFT2)
            {
                // Count works as a percentage of the current stage's reward: Count 50 with a stage
                // reward of 2000 grants 2000 × 50 × 0.01 = 1000.
                GameBuilderManager.Instance.UpdateResource2((CocInt) reward.Count * EconomyManager.Instance.GetRewardForStage(UserManager.Instance.Stage) * 0.01f, true, true, "Gacha");
            }
            else if ((GachaRewardType) reward.Type == GachaRewardType.INVENTORY_ITEM)
            {
                // The inventory-changed notification is sent before the inventory itself is
                // modified.
                EconomyManager.Instance.NotifyOnInventoryItemChanged();
                UserManager.Instance.ModifyUserInventoryItem((UserInventory.Items) reward.SubType, reward.Count, "Gacha");
            }

            this.NotifyGachaRewardGiven(reward);
        }

        #endregion Main methods

        #region Other methods

        /// <summary>
        /// Compares the cached availability with a fresh check and raises an event only on a
        /// transition, updating the cache first.
        /// </summary>
        private void CheckGachasAvailable()
        {
            for (int i = 0; i < EconomyManager.Instance.GetGachasCount(); i++)
            {
                if (!this._cacheGachasAvailable[i] && this.IsGachaAvailable(i))
                {
                    this._cacheGachasAvailable[i] = true;
                    this.NotifyGachaAvailability(i, true);
                }
                else if (this._cacheGachasAvailable[i] && !this.IsGachaAvailable(i))
                {
                    this._cacheGachasAvailable[i] = false;
                    this.NotifyGachaAvailability(i, false);
                }
            }
        }

        /// <summary>
        /// Free gachas never change state here: Init caches them as false and both branches require
        /// a non-free gacha, so no affordability event is raised for them.
        /// </summary>
        private void CheckGachasAffordable()
        {
            for (int i = 0; i < EconomyManager.Instance.GetGachasCount(); i++)
            {
                if (!this._cacheGachasAffordable[i] && !this.IsFreeGacha(i) && this.CanBuyGacha(i, false))
                {
                    this._cacheGachasAffordable[i] = true;
                    this.NotifyGachaAffordability(i, true);
                }
                else if (this._cacheGachasAffordable[i] && !this.IsFreeGacha(i) && !this.CanBuyGacha(i, false))
                {
                    this._cacheGachasAffordable[i] = false;
                    this.NotifyGachaAffordability(i, false);
                }
            }
        }

        /// <summary>
        /// Seeds the cache with current values so the first poll reports only later changes.
        /// </summary>
        private void InitCacheGachasAvailable()
        {
            this._cacheGachasAvailable = new bool[EconomyManager.Instance.GetGachasCount()];
            for (int i = 0; i < this._cacheGachasAvailable.Length; i++)
            {
                this._cacheGachasAvailable[i] = this.IsGachaAvailable(i);
            }
        }

        private void InitCacheGachasAffordable()
        {
            this._cacheGachasAffordable = new bool[EconomyManager.Instance.GetGachasCount()];
            for (int i = 0; i < this._cacheGachasAffordable.Length; i++)
            {
                // Free gachas are stored as not affordable whatever their price.
                this._cacheGachasAffordable[i] = !this.IsFreeGacha(i) && this.CanBuyGacha(i, false);
            }
        }

        /// <summary>
        /// Wraps the index and new flag in GachaAvailabilityChangeEventArgs and raises the
        /// availability event.
        /// </summary>
        private void NotifyGachaAvailability(int gachaIndex, bool isAvailable)
        {
            ClashOfClickers.Event.GachaAvailabilityChangeEventArgs e =
                new ClashOfClickers.Event.GachaAvailabilityChangeEventArgs(isAvailable, gachaIndex);
            OnGachaAvailabilityChange(this, e);
        }

        /// <summary>
        /// Uses the same args type as the availability event; here the flag means affordable.
        /// </summary>
        private void NotifyGachaAffordability(int gachaIndex, bool isAvailable)
        {
            ClashOfClickers.Event.GachaAvailabilityChangeEventArgs e =
                new ClashOfClickers.Event.GachaAvailabilityChangeEventArgs(isAvailable, gachaIndex);
            OnGachaAffordabilityChange(this, e);
        }

        private void NotifyGachaRewardGiven(DocGachaReward reward)
        {
            // Passes null as the EventArgs; subscribers get the data through the reward argument.
            if (OnGachaRewardGiven != null) OnGachaRewardGiven(this, null, reward);
        }

        #endregion Other methods
    }
}
