/*
 * Keeps the player's and the enemy's hero decks and runs the life of ally heroes: merging copies
 * to gain levels, skill upgrades, ascending rank, healing, dying and reviving, and picking the
 * enemy deck for each stage. Hero records live in UserManager, while this singleton holds deck
 * slot objects built from UserManager's saved deck ids, charges currencies through
 * GameBuilderManager and reads prices and tables from EconomyManager. Init must run before
 * anything else, because it creates the deck arrays and the dead-hero list and subscribes to
 * battle, modifier and prestige events. After that, Update polls revive timers, life regeneration
 * and timed apple grants. Changes to deck contents or hero life trigger BehaviourModifiersManager
 * recomputation, which calls back into the passive and combat handlers here to run deck heroes'
 * skills, and into ComputePowerUps.
 */
using UnityEngine;
using System.Collections.Generic;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Event;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using ClashOfClickers.UI;
using PluginsTemplate.Managers;
using System;


namespace ClashOfClickers.Managers
{
    public class HeroesManager : Singleton<HeroesManager>
    {
        /// <summary>
        /// The numeric values match the SkillNType integers in hero documents: 0 is run by the
        /// combat handler, 1 by the passive handler and 2 by ComputePowerUps, which compare those
        /// integers directly rather than through this enum.
        /// </summary>
        public enum SkillType
        {
            Combat = 0,
            Passive = 1,
            PowerUp = 2
        };

        /// <summary>
        /// This is the currency GetCurrencyNextRank picks: ranks below 3 pay prestige points, and
        /// rank 3 and above pay hard currency.
        /// </summary>
        public enum RankUpCurrencies
        {
            PrestigePoints = 0,
            HardCurrency = 1
        }

        /// <summary>
        /// Each event below is raised only through its matching Notify method, which skips the call
        /// when no handler is attached; HeroRevive passes the hero id as a third argument rather
        /// than inside the event args.
        /// </summary>
        public delegate void BuyIdunAppleEventHandler(object sender, EventArgs e);
        public delegate void BuyLifePotionMEventHandler(object sender, EventArgs e);
        public delegate void BuyLifePotionSEventHandler(object sender, EventArgs e);
        public delegate void DeckUpdatedEventHandler(HeroesManager sender, EventArgs e);
        public delegate void HeroAddedEventHandler(HeroesManager sender, HeroEventArgs e);
        public delegate void HeroOverPotionThresholdEventHandler(HeroesManager sender, HeroEventArgs e);
        public delegate void HeroRankUpEventHandler(object sender, EventArgs e);
        public delegate void HeroRemovedEventHandler(HeroesManager sender, HeroEventArgs e);
        public delegate void HeroReviveEventHandler(HeroesManager sender, EventArgs e, int heroIndex);
        public delegate void PlayerLevelChangeEventHandler(int newLevel);

        public event HeroReviveEventHandler                 OnHeroRevive;
        public event HeroOverPotionThresholdEventHandler    OnHeroOverPotionThreshold;
        public event DeckUpdatedEventHandler                OnDeckUpdated;
        public event BuyIdunAppleEventHandler               OnBuyIdunApple;
        public event BuyLifePotionSEventHandler             OnBuyLifePotionS;
        public event BuyLifePotionMEventHandler             OnBuyLifePotionM;
        public event PlayerLevelChangeEventHandler          OnPlayerLevelChange;
        public event HeroRankUpEventHandler                 OnHeroRankUp;
        public event HeroAddedEventHandler                  OnHeroAdded;
        public event HeroRemovedEventHandler                OnHeroRemoved;


        /// <summary>
        /// Sets the length of both deck arrays in Init and the number of enemy heroes
        /// ChooseHeroEnemyDeck places; changing it after Init would not resize arrays already
        /// created.
        /// </summary>
        private int                                             _maximumNumberHeroesOnDeck = 3;
        private int                                             _heroesLevel = 0;
        private long                                            _heroesCurrentLevelProgress = 0;
        private long                                            _heroesNextLevelExperience = 0;
        private long                                            _heroesPreviousLevelExperience = 0;
        /// <summary>
        /// Becomes true once any ally hero has a rank above 0 at Init, or after TryUpdateRank runs;
        /// until then GetPriceNextRank returns 0.
        /// </summary>
        private bool                                            _alreadyRanked = false;
        /// <summary>
        /// Holds ally heroes found dead at Init or killed in battle; UpdateHeroes walks this list
        /// to revive those whose timer has run out.
        /// </summary>
        private List<ClashOfClickers.Documents.User.HeroData>   _unavailableHeroes;


        /// <summary>
        /// A HeroId of -1 marks an empty slot throughout. Ally slots mirror
        /// UserManager.IdsDeckPlayerHeroes, and enemy slots are filled for each battle.
        /// </summary>
        public HeroDeckPlayer[] DeckPlayerHeroes { get; set; }
        public HeroDeckEnemy[]  DeckEnemyHeroes { get; set; }
        public float            LastBattleXPVictory { get; set; }
        public float            LastBattleXPDefeat { get; set; }
        public float            LastBattleXPUnits { get; set; }
        public int              MaximumNumberHeroesOnDeck {get{ return _maximumNumberHeroesOnDeck; } }
        
        /// <summary>
        /// Each flag makes its price getter return 0, and the matching Can check then compares 0
        /// with the Resource2 balance.
        /// </summary>
        public bool FreeBuyMerge { get; set; }
        public bool FreeBuySkillUpgrade { get; set; }
        public bool FreeBuyAscend { get; set; }


        /// <summary>
        /// Polls revive timers and life regeneration first, then timed Idun apple grants; an early
        /// return inside UpdateHeroes does not skip the second step.
        /// </summary>
        public void Update()
        {
            UpdateHeroes();
            UpdateParametersRelatedHeroes();
        }


        /// <summary>
        /// Must run before Update or any deck method, since it creates the deck arrays and the
        /// dead-hero list those methods use.
        /// </summary>
        public void Init()
        {
            DeckPlayerHeroes = new HeroDeckPlayer[_maximumNumberHeroesOnDeck];
            DeckEnemyHeroes = new HeroDeckEnemy[_maximumNumberHeroesOnDeck];
            _unavailableHeroes = new List<ClashOfClickers.Documents.User.HeroData>();

            // Adding unavailable heroes actives
            var unavailableEnumerator = UserManager.Instance.GetAllyHeroDataEnumerator();
            // The enumerator yields pairs whose Value is the hero record; heroes not alive now are
            // queued so their revive timers are polled.
            while (unavailableEnumerator.MoveNext())
            {
                if (unavailableEnumerator.Current.Value.IsAlive == false)
                {
                    _unavailableHeroes.Add(unavailableEnumerator.Current.Value);
                }
            }


            // Init enemy decks
            for (int i = 0; i < _maximumNumberHeroesOnDeck; i++)
            {
                // Enemy slots start as fresh objects and stay empty until AddHeroEnemyDeck assigns
                // a hero.
                this.DeckEnemyHeroes[i] = new HeroDeckEnemy();
            }

            // Init ally decks
            for (int i = 0; i < UserManager.Instance.IdsDeckPlayerHeroes.Length; i++)
            {
                // Ally slots are rebuilt from the saved deck ids, one slot per saved entry.
                DeckPlayerHeroes[i] = new HeroDeckPlayer(UserManager.Instance.IdsDeckPlayerHeroes[i], false);
            }

            // Each handler is removed before it is added again, so a repeated Init does not attach
            // it twice; in C#, removing a handler that is not attached does nothing.
            GameBattleManager.Instance.SpawnHeroAlly    -= SpawnHeroAllyHandler;
            GameBattleManager.Instance.SpawnHeroEnemy   -= SpawnHeroEnemyHandler;
            GameBattleManager.Instance.OnDeadAlly       -= OnDeadAllyHandler;
            GameBattleManager.Instance.OnDeadEnemy      -= OnDeadEnemyHandler;
            GameBattleManager.Instance.OnBattleEndResult  -= OnBattleEndResultHandler;

            BehaviourModifiersManager.Instance.OnComputeGlobalCombatModifiers -= OnComputeGlobalCombatModifiersHandler;
            BehaviourModifiersManager.Instance.OnComputeGlobalPassiveModifiers  -= OnComputeGlobalPassiveModifiersHandler;

            GameBuilderManager.Instance.OnPrestige -= OnPrestigeHandler;

            GameBattleManager.Instance.SpawnHeroAlly    += SpawnHeroAllyHandler;
            GameBattleManager.Instance.SpawnHeroEnemy   += SpawnHeroEnemyHandler;
            GameBattleManager.Instance.OnDeadAlly       += OnDeadAllyHandler;
            GameBattleManager.Instance.OnDeadEnemy      += OnDeadEnemyHandler;
            GameBattleManager.Instance.OnBattleEndResult  += OnBattleEndResultHandler;

            BehaviourModifiersManager.Instance.OnComputeGlobalCombatModifiers += OnComputeGlobalCombatModifiersHandler;
            BehaviourModifiersManager.Instance.OnComputeGlobalPassiveModifiers  += OnComputeGlobalPassiveModifiersHandler;
            
            GameBuilderManager.Instance.OnPrestige += OnPrestigeHandler;


            // Comprobamos el logro de rankear un heroe
            var rankEnumerator = UserManager.Instance.GetAllyHeroDataEnumerator();
            // Scanning stops at the first hero above rank 0, which is enough to make
            // GetPriceNextRank charge from then on.
            while (rankEnumerator.MoveNext())
            {
                if (rankEnumerator.Current.Value.Rank > 0)
                {
                    _alreadyRanked = true;
                    break;
                }
            }
        }


        /// <summary>
        /// heroType is cast to PoolManager.HeroType. UserManager returns the new hero's index,
        /// which is then used as the id for the added event and the heroes notification.
        /// </summary>
        public void AddHero(int heroType, int rank)
        {
            int heroIndex = UserManager.Instance.AddHero((PoolManager.HeroType)heroType, rank);
            // The team achievement is checked after the hero is stored, so the new hero counts
            // toward it.
            LeaderboardAchievementsManager.Instance.CheckAchievement(LeaderboardAchievementsManager.Achieve.Dreamteam);
            NotifyHeroAdded(heroIndex);
            CallToActionManager.Instance.EnableHeroesNotification(true, heroIndex, false);
        }


        /// <summary>
        /// The price is based on the experience the merge would actually apply, which
        /// CalculateExperience caps at what the hero can still absorb before its rarity's level
        /// cap, so surplus copies do not raise the cost.
        /// </summary>
        public CocInt GetMergePrice(HeroData heroData, List<int> heroesIdsToMerge)
        {
            if (FreeBuyMerge)
                return 0;

            CocInt costForMerge = HeroesManager.Instance.CalculateExperience(heroData, heroesIdsToMerge);
            return EconomyManager.Instance.CalculateC2ByMergeHeroes(heroData, costForMerge);
        }


        public bool CanBuyMerge(HeroData heroData, List<int> heroesIdsToMerge)
        {
            CocInt priceC2 = GetMergePrice(heroData, heroesIdsToMerge);
            return priceC2 <= UserManager.Instance.Resource2;
        }


        /// <summary>
        /// Returns false and changes nothing when Resource2 does not cover the price.
        /// </summary>
        public bool TryBuyMerge(HeroData heroData, List<int> heroesIdsToMerge)
        {
            if (CanBuyMerge(heroData, heroesIdsToMerge))
            {
                // The level and the consumed heroes' ranks are read first, because MergeCards
                // raises the level and deletes each consumed hero, and analytics needs the values
                // from before.
                int baseLevel = heroData.Level;
                List<int> rarities = new List<int>();
                for (int iHero = 0; iHero < heroesIdsToMerge.Count; iHero++)
                {
                    var curHero = UserManager.Instance.GetAllyHeroDataById(heroesIdsToMerge[iHero]);
                    rarities.Add(curHero.Rank);
                }

                // The price is taken before merging, because MergeCards changes the level and
                // experience that CalculateExperience reads; once the hero reaches the level cap,
                // the same call would give 0.
                CocInt priceMergeHeroes = GetMergePrice(heroData, heroesIdsToMerge);

                for (int iHero = 0; iHero < heroesIdsToMerge.Count; iHero++)
                {
                    // Copies are merged one by one in list order. Each merge may raise several
                    // levels, and it removes that copy from the deck and from UserManager.
                    MergeCards(heroData, heroesIdsToMerge[iHero]);
                }

                GameBuilderManager.Instance.UpdateResource2(-priceMergeHeroes, false, false, "MergeCards");
                AnalyticsManager.Instance.SendEventHeroUpgrade(heroData, baseLevel, rarities);
            
                return true;
            }
            return false;


        }


        /// <summary>
        /// Returns the smaller of two amounts: the experience the listed copies would give, and the
        /// experience still needed to reach the rarity's last level. Example: a hero at level 1 of
        /// a 3-level rarity holds 30 points, with thresholds of 100 for level 1 and 150 for level
        /// 2, so it needs 70 + 150 = 220. Copies worth 300 return 220, and copies worth 180 return
        /// 180.
        /// </summary>
        public CocInt CalculateExperience(HeroData hero, List<int> heroesIds)
        {
            // A hero already at the level cap absorbs nothing, so the merge costs nothing.
            if (hero.Level == GlobalConstants.NumLevelsInRarity[hero.Rank])
                return 0;

            CocInt expAddedByMerge = 0;
            CocInt expNecessary = 0;

            for (int i = 0; i < heroesIds.Count; i++)
            {
                expAddedByMerge += EconomyManager.Instance.CalculateExperiencePointsByMerge(hero, UserManager.Instance.GetAllyHeroDataById(heroesIds[i]));
            }


            int level = hero.Level;
            // Takes the points still missing for the current level, then adds the full threshold
            // of each later level below the cap.
            expNecessary = EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(level, hero.Rank) - hero.ExperiencePoints;
            level += 1;


            for (int i = level; i < GlobalConstants.NumLevelsInRarity[hero.Rank ]; i++)
            {
                expNecessary += EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(i, hero.Rank);
            }

            // A CompareTo result below zero means the needed amount is smaller, so whichever
            // amount is less is returned; when the two are equal the added amount is returned,
            // which is the same number.
            return expNecessary.CompareTo(expAddedByMerge) < 0 ? expNecessary : expAddedByMerge;
        }


        /// <summary>
        /// An upgrade is allowed only when the hero is at the rarity's level cap, the skill is
        /// below its cap for this rank, the rank is below the last entry of MaxSkillLevelInRarity,
        /// and the inventory holds every listed item amount. Currency is checked separately by
        /// CanPayUpgradeSkill.
        /// </summary>
        public bool CanUpgradeSkill(HeroData hero, int skill)
        {
            if (hero.Level == GlobalConstants.NumLevelsInRarity[hero.Rank]
                && hero.GetSkillLevel(skill) < GlobalConstants.MaxSkillLevelInRarity[hero.Rank]
                && hero.Rank < GlobalConstants.MaxSkillLevelInRarity.Length - 1)
            {
                List<DocSkillsUpgradeRequisites> requisitesForHero = EconomyManager.Instance.GetSkillsUpgradeRequisites((int)hero.Type);

                // Requisites are laid out rank-major, at entry rank * skill count + skill, so with
                // three skills, rank 2 skill 1 is entry 7.
                DocSkillsUpgradeRequisites upgradeRequisites = requisitesForHero[(int)hero.Rank * hero.GetNumSkills() + skill];

                bool canBuySkill = true;
                for (int iItem = 0; iItem < upgradeRequisites.CollectableItems.Length; iItem++)
                {
                    // Item names in the document are parsed into the inventory enum; Enum.Parse
                    // throws ArgumentException for a name the enum lacks.
                    UserInventory.Items item = (UserInventory.Items)Enum.Parse(typeof(UserInventory.Items), upgradeRequisites.CollectableItems[iItem]);
                    // Using &= keeps the loop going over all items instead of stopping at the
                    // first missing one; the result is false if any count falls short.
                    canBuySkill &= UserManager.Instance.GetInventoryItemCount(item) >= upgradeRequisites.Amounts[iItem];
                }

                return canBuySkill;
            }
            return false;
        }


        /// <summary>
        /// Checks whether the inventory can cover all selected skills at once, summing the needs
        /// for each item so a shared item is not counted as available twice. Example: skill 0 needs
        /// 3 of an item and skill 2 needs 2 of it, so 5 must be held. Skills already at their cap
        /// are ignored, so a hero at the level cap with every selected skill maxed returns true.
        /// </summary>
        public bool AreAllSkillsMaxedOrUpgradeable(HeroData hero, bool[] skills)
        {
            // Sumamos inventarios necesarios para todas las skills upgradeables del heroe
            if (hero.Level != GlobalConstants.NumLevelsInRarity[hero.Rank]) { return false;}

            Dictionary<string, int> totalRequisites = new Dictionary<string, int>();

            // Calculamos el coste en inventario de provisiones que toca
            bool canBuySkill = true;
            for (int i = 0; i < skills.Length; i++)
            {
                if (skills[i] && hero.GetSkillLevel(i) < GlobalConstants.MaxSkillLevelInRarity[hero.Rank])
                {
                    List<DocSkillsUpgradeRequisites> requisitesForHero = EconomyManager.Instance.GetSkillsUpgradeRequisites((int)hero.Type);

                    DocSkillsUpgradeRequisites upgradeRequisites = requisitesForHero[(int)hero.Rank * hero.GetNumSkills() + i];

                    for (int iItem = 0; iItem < upgradeRequisites.CollectableItems.Length; iItem++)
                    {
                        int value;
                        // The first occurrence of an item adds its amount, and later occurrences
                        // from other skills add to the running total.
                        if (totalRequisites.TryGetValue(upgradeRequisites.CollectableItems[iItem], out value))
                        {
                            value += upgradeRequisites.Amounts[iItem];
                            totalRequisites[upgradeRequisites.CollectableItems[iItem]] = value;
                        }
                        else
                        {
                            totalRequisites.Add(upgradeRequisites.CollectableItems[iItem], upgradeRequisites.Amounts[iItem]);
                        }
                    }
                }
            }

            // Listado de requisitos a evaluar
            foreach (KeyValuePair<string, int> sumResource in totalRequisites)
            {
                UserInventory.Items item = (UserInventory.Items)Enum.Parse(typeof(UserInventory.Items), sumResource.Key);
                canBuySkill &= UserManager.Instance.GetInventoryItemCount(item) >= sumResource.Value;
            }

            return canBuySkill;
        }


        public CocInt GetUpgradeSkillPrice(HeroData hero)
        {
            if (FreeBuySkillUpgrade)
                return 0;
            
            return EconomyManager.Instance.CalculateC2UpgradeSkill(hero);
        }


        /// <summary>
        /// skills multiplies the price of one upgrade, to check the cost of several upgrades at the
        /// current price; with FreeBuySkillUpgrade set, the product is 0.
        /// </summary>
        public bool CanPayUpgradeSkill(HeroData hero, int skills = 1)
        {
            CocInt price = GetUpgradeSkillPrice(hero);
            return skills * price <= UserManager.Instance.Resource2;
        }


        /// <summary>
        /// Public entry to BuyUpgradeSkill, which does no checks of its own; CanUpgradeSkill and
        /// CanPayUpgradeSkill hold those checks.
        /// </summary>
        public void UpgradeSkill(HeroData hero, int skill)
        {
            BuyUpgradeSkill(hero, skill);
        }


        /// <summary>
        /// Builds one list of item amounts per skill for the hero's current rarity, indexed by
        /// skill. Each matching entry appends a new list but writes into the list at its Skill
        /// index, so the entries for a rarity must appear in skill order starting at 0.
        /// </summary>
        public List<List<int>> GetSkillAmountRequisites(HeroData hero)
        {
            List<List<int>> ret = new List<List<int>>();

            var requisitesForHero = EconomyManager.Instance.GetSkillsUpgradeRequisites((int)hero.Type);

            for (int i = 0; i < requisitesForHero.Count; i++)
            {
                if (requisitesForHero[i].HeroRarity == hero.Rank)
                {
                    var curSkillRequisite = requisitesForHero[i];

                    ret.Add(new List<int>());

                    for (int iItem = 0; iItem < curSkillRequisite.Amounts.Length; iItem++)
                    {
                        ret[curSkillRequisite.Skill].Add(curSkillRequisite.Amounts[iItem]);
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Follows the same walk as GetSkillAmountRequisites but yields the parsed inventory items,
        /// so the two results line up item for item.
        /// </summary>
        public List<List<UserInventory.Items>> GetSkillItemsRequisites(HeroData hero)
        {
            List<List<UserInventory.Items>> ret = new List<List<UserInventory.Items>>();

            var requisitesForHero = EconomyManager.Instance.GetSkillsUpgradeRequisites((int)hero.Type);

            for (int i = 0; i < requisitesForHero.Count; i++)
            {
                if (requisitesForHero[i].HeroRarity == hero.Rank)
                {
                    var curSkillRequisite = requisitesForHero[i];

                    ret.Add(new List<UserInventory.Items>());

                    for (int iItem = 0; iItem < curSkillRequisite.CollectableItems.Length; iItem++)
                    {
                        UserInventory.Items item = (UserInventory.Items)Enum.Parse(typeof(UserInventory.Items), curSkillRequisite.CollectableItems[iItem]);
                        ret[curSkillRequisite.Skill].Add(item);
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// True when every skill is at the cap for the current rank, and a hero with no skills
        /// passes; level and currency are not part of this check.
        /// </summary>
        public bool CanUpgradeRarity(HeroData hero)
        {
            bool ret = true;
            for (int iSkill = 0; iSkill < hero.GetNumSkills(); iSkill++)
            {
                ret &= hero.GetSkillLevel(iSkill) == GlobalConstants.MaxSkillLevelInRarity[hero.Rank];
            }
            return ret;
        }


        public CocInt GetAscendPrice(HeroData hero)
        {
            if (FreeBuyAscend)
                return 0;
                
            return EconomyManager.Instance.CalculateC2UpgradeRank(hero);
        }


        public bool CanPayAscend(HeroData hero)
        {
            CocInt price = GetAscendPrice(hero);
            return UserManager.Instance.Resource2 >= price;
        }


        /// <summary>
        /// The price is read before the rank is raised and level and experience are reset, so the
        /// rank being left is charged, the price the hero info shows and CanPayAscend checks.
        /// </summary>
        public void Ascend(HeroData hero)
        {
            CocInt priceHeroRankUp = GetAscendPrice(hero);

            // Level and experience restart at 0 in the new rank, whose level cap and thresholds
            // are read through the new Rank index.
            hero.Rank++;
            hero.Level = 0;
            hero.ExperiencePoints = 0;

            GameBuilderManager.Instance.UpdateResource2(-priceHeroRankUp, false, false, "UpgradeRarity");
            AnalyticsManager.Instance.SendEventHeroAscend(hero);

            // The heroes call-to-action flag for this hero is cleared, then the heroes
            // notification is evaluated again.
            CallToActionManager.Instance.EnableHeroesNotification(false, hero.Id, false);
            CallToActionManager.Instance.CheckHeroesNotification();
        }


        /// <summary>
        /// Marked obsolete. It pays by rank, using prestige points for ranks 0 to 2 and hard
        /// currency above that, and takes the price from GetPriceNextRank, which is 0 until a hero
        /// has ranked.
        /// </summary>
        [Obsolete("DEPRECADA!!!!")]
        public bool TryUpdateRank(int heroId, HeroData heroData = null)
        {
            if (heroData == null)
                heroData = UserManager.Instance.GetAllyHeroDataById(heroId);

            if (CanRankUp(heroId, heroData))
            {
                switch (GetCurrencyNextRank(heroId, heroData))
                {
                    case RankUpCurrencies.PrestigePoints:
                        GameBuilderManager.Instance.UpdatePrestigePoints(-GetPriceNextRank(heroId, heroData), false);
                        break;
                    case RankUpCurrencies.HardCurrency:
                        GameBuilderManager.Instance.UpdateResource3Hard(-GetPriceNextRank(heroId, heroData), "HeroRankUp");
                        break;
                }
                // This rank-up also restores full life and records that a rank-up has happened, so
                // later rank prices are charged; passives and power-ups are then recomputed for
                // the changed hero.
                heroData.Rank++;
                heroData.Hp = 1f;
                _alreadyRanked = true;
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                ComputePowerUps();

                return true;
            }

            return false;
        }


        /// <summary>
        /// Readiness for a rank-up is the combined-inventory check with all three skills selected,
        /// so a hero below its level cap never qualifies.
        /// </summary>
        public bool CanRankUp(int heroId, HeroData heroData = null)
        {
            if (heroData == null)
                heroData = UserManager.Instance.GetAllyHeroDataById(heroId);

            bool[] skillsUpgradeable = new bool[]{true, true, true};
            return AreAllSkillsMaxedOrUpgradeable(heroData, skillsUpgradeable);
        }


        public bool IsLastRank(int heroId, HeroData heroData)
        {
            // Premium heroes have 6 ranks and others have 4. The type is looked up by heroId while
            // the rank comes from heroData, so both are expected to refer to the same hero.
            int ranksAvailable = EconomyManager.Instance.GetHeroes((int)UserManager.Instance.GetAllyHeroDataById(heroId).Type).IsPremium ? 6 : 4;
            return heroData.Rank >= ranksAvailable;
        }


        public CocInt GetPriceNextRank(int heroId, HeroData heroData = null)
        {
            if (heroData == null)
                heroData = UserManager.Instance.GetAllyHeroDataById(heroId);

            if (_alreadyRanked)
                return EconomyManager.GlobalParameters.HeroesNeccesaryHardCurrencyByAllRanks[heroData.Rank];

            return 0;
        }


        public RankUpCurrencies GetCurrencyNextRank(int heroInd, HeroData heroData = null)
        {
            if (heroData == null)
                heroData = UserManager.Instance.GetAllyHeroDataById(heroInd);

            if (heroData.Rank < 3)
            {
                return RankUpCurrencies.PrestigePoints;
            }
            else
            {
                return RankUpCurrencies.HardCurrency;
            }
        }


        /// <summary>
        /// Places a hero only into an empty slot, and only if it is not already in another slot;
        /// otherwise it returns false with nothing changed. The saved id array is written first and
        /// the slot object is set from it, which keeps save data and deck aligned.
        /// </summary>
        public bool AddHeroAllyDeck(int indexDeck, int heroId)
        {
            if (DeckPlayerHeroes[indexDeck].HeroId == -1 && !ExistsInDeck(DeckPlayerHeroes, heroId))
            {
                UserManager.Instance.IdsDeckPlayerHeroes[indexDeck] = heroId;
                DeckPlayerHeroes[indexDeck].SetHero(UserManager.Instance.IdsDeckPlayerHeroes[indexDeck]);
                // Modifiers and power-ups are recomputed before the deck event fires, so listeners
                // read values that already include the new hero.
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                ComputePowerUps();
                NotifyDeckUpdated();
                return true;
            }

            return false;
        }


        public void RemoveHeroAllyDeck(int indexDeck)
        {
            if (DeckPlayerHeroes[indexDeck].HeroId != -1)
            {
                // -1 in the saved array is the empty marker that GetIndInDeck, IsAnyDeckHeroDead
                // and the spawn checks skip.
                UserManager.Instance.IdsDeckPlayerHeroes[indexDeck] = -1;
                DeckPlayerHeroes[indexDeck].SetHero(UserManager.Instance.IdsDeckPlayerHeroes[indexDeck]);
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                ComputePowerUps();
                NotifyDeckUpdated();
            }
        }


        /// <summary>
        /// Returns the slot indices filled, which always run from 0 up to the number placed. A
        /// stage with at most three configured heroes uses them in order. Otherwise three draws are
        /// taken with replacement from a generator seeded with the stage number, so a stage gets
        /// the same picks each time and may repeat a hero type. AddHeroEnemyDeck only fills empty
        /// slots, so slots left from an earlier battle keep their hero unless ResetHeroEnemyDeck
        /// ran first.
        /// </summary>
        public int[] ChooseHeroEnemyDeck()
        {
            int[] heroesEnemy = EconomyManager.Instance.GetEnemyHeroes(UserManager.Instance.Stage);
            int[] indexHeroesEnemy = null;

            if (heroesEnemy.Length <= _maximumNumberHeroesOnDeck)
            {
                indexHeroesEnemy = new int[heroesEnemy.Length];
                for (int i = 0; i < indexHeroesEnemy.Length; i++)
                {
                    indexHeroesEnemy[i] = i;
                    AddHeroEnemyDeck(i, heroesEnemy[i]);
                }
            }
            else
            {
                System.Random rand = new System.Random(UserManager.Instance.Stage);
                indexHeroesEnemy = new int[_maximumNumberHeroesOnDeck];

                for (int i = 0; i < indexHeroesEnemy.Length; i++)
                {
                    indexHeroesEnemy[i] = i;
                    int randHero = rand.Next(0, heroesEnemy.Length);

                    AddHeroEnemyDeck(i, heroesEnemy[randHero]);
                }
            }

            return indexHeroesEnemy;
        }


        /// <summary>
        /// Empties every enemy slot, and each removal recomputes passives and power-ups.
        /// </summary>
        public void ResetHeroEnemyDeck()
        {
            for (int i = 0; i < DeckEnemyHeroes.Length; i++)
            {
                RemoveHeroEnemyDeck(i);
            }
        }


        /// <summary>
        /// An enemy slot receives its own slot index as hero id, with the document hero type set
        /// separately; the enemy death and spawn handlers later use that id as the index into
        /// DeckEnemyHeroes.
        /// </summary>
        public bool AddHeroEnemyDeck(int indexDeck, int heroType)
        {
            if (DeckEnemyHeroes[indexDeck].HeroId == -1)
            {
                DeckEnemyHeroes[indexDeck].SetHero(indexDeck);
                DeckEnemyHeroes[indexDeck].SetType(heroType);
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                ComputePowerUps();
                return true;
            }
            return false;
        }


        public void RemoveHeroEnemyDeck(int indexDeck)
        {
            if (DeckEnemyHeroes[indexDeck].HeroId != -1)
            {
                DeckEnemyHeroes[indexDeck].SetHero(-1);
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                ComputePowerUps();
            }
        }


        /// <summary>
        /// Spends hard currency first, then grants the apples; the price comes from the caller and
        /// is not read from a table here.
        /// </summary>
        public void BuyIdunApple(int numberApples, CocInt priceApples)
        {
            GameBuilderManager.Instance.UpdateResource3Hard(-priceApples, "ShopApple");
            UserManager.Instance.ModifyIdunApples(numberApples, "Shop");
            NotifyBuyIdunApple();
        }


        /// <summary>
        /// An apple is spent only on an existing dead hero while at least one apple is held, and
        /// the hero then revives at full life at once.
        /// </summary>
        public bool UseIdunApple(int heroId)
        {
            HeroData heroData = UserManager.Instance.GetAllyHeroDataById(heroId);
            if (UserManager.Instance.IdunApples > 0 && heroData != null && !heroData.IsAlive)
            {
                UserManager.Instance.ModifyIdunApples(-1, "Heroes");
                ReviveHero(heroData);
                return true;
            }

            return false;
        }


        public void BuyLifePotionSmall(int amount, CocInt price)
        {
            GameBuilderManager.Instance.UpdateResource3Hard(-price, "ShopPotionSmall");
            UserManager.Instance.ModifyLifePotionS(amount, "Shop");
            NotifyBuyLifePotionS();
        }


        public void BuyLifePotionMedium(int amount, CocInt price)
        {
            GameBuilderManager.Instance.UpdateResource3Hard(-price, "ShopPotionMedium");
            UserManager.Instance.ModifyLifePotionM(amount, "Shop");
            NotifyBuyLifePotionM();
        }


        /// <summary>
        /// Small potions add a quarter of full life and medium ones a full bar, both capped at 1 by
        /// ModifyLife. Any other potion type returns false and spends nothing, and so does a
        /// missing hero.
        /// </summary>
        public bool UseLifePotion(int heroId, UserManager.LifePotionType potionType)
        {
            HeroData heroData = UserManager.Instance.GetAllyHeroDataById(heroId);

            if (potionType == UserManager.LifePotionType.SMALL)
                return UseLifePotionS(heroData);

            if (potionType == UserManager.LifePotionType.MEDIUM)
                return UseLifePotionM(heroData);


            return false;
        }


        public bool IsHeroAlive(int heroId)
        {
            HeroData heroData = UserManager.Instance.GetAllyHeroDataById(heroId);
            return heroData.IsAlive;
        }


        public bool IsHeroFullLife(int heroId)
        {
            HeroData heroData = UserManager.Instance.GetAllyHeroDataById(heroId);
            // Hp is stored as a fraction of maximum life, so 1 means full.
            return heroData.Hp >= 1f;
        }


        public bool IsHeroUnderPotionThreshold(int heroId)
        {
            HeroData heroData = UserManager.Instance.GetAllyHeroDataById(heroId);
            return heroData.Hp < EconomyManager.GlobalParameters.HeroLifeThresholdForPotion;
        }


        /// <summary>
        /// Ids below 0 are empty slots and are skipped; a dead hero anywhere in the saved deck
        /// makes the result true.
        /// </summary>
        public bool IsAnyDeckHeroDead()
        {
            for (int i = 0; i < UserManager.Instance.IdsDeckPlayerHeroes.Length; i++)
            {
                if (UserManager.Instance.IdsDeckPlayerHeroes[i] >= 0 && IsHeroAlive(UserManager.Instance.IdsDeckPlayerHeroes[i]) == false)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// An index outside the deck returns false. Otherwise the slot must hold a hero that is
        /// alive and not already fighting; the spawn handler sets the fighting flag on spawn, and
        /// the battle-end handler clears it.
        /// </summary>
        public bool CanSpawnAllyHero(int deckInd) 
        {
            if (deckInd < 0 || deckInd >= HeroesManager.Instance.DeckPlayerHeroes.Length) 
            {
                return false;
            }
            HeroDeckPlayer heroDeck = HeroesManager.Instance.DeckPlayerHeroes[deckInd];
            return heroDeck.HeroId != -1 && heroDeck.IsAlive && !heroDeck.IsInBattle; 
        }


        public bool CanSpawnEnemyHero(int deckInd) 
        {
            if (deckInd < 0 || deckInd >= HeroesManager.Instance.DeckEnemyHeroes.Length) 
            {
                return false;
            }
            HeroDeckEnemy heroDeck = HeroesManager.Instance.DeckEnemyHeroes[deckInd];
            return heroDeck.HeroId != -1 && heroDeck.IsAlive && !heroDeck.IsInBattle; 
        }


        /// <summary>
        /// Seconds left until the revive: the tier's revive time, scaled by 1 plus the speed
        /// modifier and the perk, minus the time since death. Example: 600 s with modifiers of -0.2
        /// and -0.1 gives 420 s, so 100 s after death, 320 s remain. The result goes negative once
        /// the revive is due, and CheckReviveAllyHero revives at 0 or below.
        /// </summary>
        public double GetHeroSecondsLeftToRevive(HeroData heroData)
        {
            double elapsedSeconds = (TimeUtil.Instance.Now() - heroData.DeadDate).TotalSeconds;

            return
                EconomyManager.Instance.GetDocTierHeroes(heroData.Rank, (int)heroData.Type, heroData.Level).TimeRevive
                * (1f + BehaviourModifiersManager.Instance.SpeedTimeReviveHeroesModifierValue + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkHeroReviveTimeModifier, 0, 0)) 
                - elapsedSeconds;
        }


        /// <summary>
        /// Returns the first slot holding the hero, or -1; the -1 check means a heroId of -1 never
        /// matches an empty slot.
        /// </summary>
        public int GetIndInDeck(HeroDeck[] deck, int heroId)
        {
            for (int i = 0; i < deck.Length; i++)
            {
                if (deck[i].HeroId != -1 && deck[i].HeroId == heroId)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Returns null when the hero is absent, so callers can tell a missing hero apart from one
        /// in slot 0.
        /// </summary>
        public HeroDeck GetHeroInDeck(HeroDeck[] deck, int heroId)
        {
            int ind = Instance.GetIndInDeck(deck, heroId);
            if (ind >= 0)
            {
                return deck[ind];
            }

            return null;
        }


        public bool ExistsInDeck(HeroDeck[] deck, int heroId)
        {
            return GetIndInDeck(deck, heroId) != -1;
        }


        public bool HasDeckPlayerHero(int deckInd)
        {
            return deckInd < DeckPlayerHeroes.Length 
                && DeckPlayerHeroes[deckInd] != null 
                && DeckPlayerHeroes[deckInd].HeroId != -1;
        }


        public bool HasDeckEnemyHero(int deckInd)
        {
            return deckInd < DeckEnemyHeroes.Length 
                && DeckEnemyHeroes[deckInd] != null 
                && DeckEnemyHeroes[deckInd].HeroId != -1;
        }


        public bool HasAllyAnyHero()
        {
            return UserManager.Instance.GetAllyHeroDataCount() > 0;
        }


        /// <summary>
        /// Returns the lowest slot index that can spawn, or -1 when none can.
        /// </summary>
        public int CanSpawnSomeAllyHero()
        {
            for (int i = 0; i < HeroesManager.Instance.DeckPlayerHeroes.Length; i++) 
            {
                if (CanSpawnAllyHero(i)) 
                {
                   return i;
                }
            }
            return -1;
        }


        public int CanSpawnSomeEnemyHero()
        {
            for (int i = 0; i < HeroesManager.Instance.DeckEnemyHeroes.Length; i++) 
            {
                if (CanSpawnEnemyHero(i)) 
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Stores each hero's battle life as a fraction of its maximum, for example 300 of 1200 as
        /// 0.25; fighters that are not Hero are skipped.
        /// </summary>
        public void SetPersistentLife(List<Fighter> heroes)
        {
            foreach (var fi in heroes)
            {
                // Specifically ally heroes
                if (fi is Hero)
                {
                    UserManager.Instance.SetAllyHeroHp(((Hero)fi).HeroId, (fi.Hp / ((Hero)fi).MaxHP));
                }
            }
        }


        /// <summary>
        /// For each slot, the first skill whose type is 2, the power-up kind, sets that slot's
        /// power-up through MetaSkillManager, and the continue statements make later power-up
        /// skills on the same hero count for nothing. Empty slots reset with an empty name and
        /// level 0, and enemy slots always use level 0, so only ally power-ups scale with skill
        /// level. PowerupManager then combines the results, which is why every deck change calls
        /// this.
        /// </summary>
        public void ComputePowerUps()
        {
            DocHero doc;
            for (int i = 0; i < DeckPlayerHeroes.Length; i++)
            {
                if (DeckPlayerHeroes[i].HeroId == -1)
                {
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, true, string.Empty, 0);
                    continue;
                }

                doc = EconomyManager.Instance.GetHeroes(DeckPlayerHeroes[i].HeroType);

                if (doc.Skill1Type == 2)
                {
                    DocMetaSkill metaSkill = EconomyManager.Instance.GetMetaSkills(doc.Skill1);
                    // In the hero record, skill slot 0 goes with Skill1, slot 1 with Skill2 and
                    // slot 2 with Skill3.
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, true, metaSkill.Type, UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i].HeroId).GetSkillLevel(0));
                    continue;
                }

                if (doc.Skill2Type == 2)
                {
                    DocMetaSkill metaSkill = EconomyManager.Instance.GetMetaSkills(doc.Skill2);
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, true, metaSkill.Type, UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i].HeroId).GetSkillLevel(1));
                   continue;
                }

                if (doc.Skill3Type == 2)
                {
                    DocMetaSkill metaSkill = EconomyManager.Instance.GetMetaSkills(doc.Skill3);
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, true, metaSkill.Type, UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i].HeroId).GetSkillLevel(2));
                }
            }

            for (int i = 0; i < DeckEnemyHeroes.Length; i++)
            {
                if (DeckEnemyHeroes[i].HeroId == -1)
                {
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, false, string.Empty, 0);
                    continue;
                }

                doc = EconomyManager.Instance.GetHeroes(DeckEnemyHeroes[i].HeroType);

                if (doc.Skill1Type == 2)
                {
                    DocMetaSkill metaSkill = EconomyManager.Instance.GetMetaSkills(doc.Skill1);
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, false, metaSkill.Type, 0);
                    continue;
                }

                if (doc.Skill2Type == 2)
                {
                    DocMetaSkill metaSkill = EconomyManager.Instance.GetMetaSkills(doc.Skill2);
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, false, metaSkill.Type, 0);
                   continue;
                }

                if (doc.Skill3Type == 2)
                {
                    DocMetaSkill metaSkill = EconomyManager.Instance.GetMetaSkills(doc.Skill3);
                    MetaSkillManager.Instance.RecalculatePowerupValues(i, false, metaSkill.Type, 0);
                }
            }

            PowerupManager.Instance.ComputeCombatPowerups();
        }


        /// <summary>
        /// Previews a merge on a copy from DuplicateHero, leaving the stored hero untouched, so the
        /// level the merge would reach can be shown before paying. Surplus experience carries into
        /// the next level. Example: 40 points toward a 100 threshold plus 180 from copies gives
        /// 220, so the hero levels up with 120 carried; against a next threshold of 150 the
        /// remainder is -30, so the loop stops one level higher with 120 points.
        /// </summary>
        public ClashOfClickers.Documents.User.HeroData SimulateMerge(ClashOfClickers.Documents.User.HeroData hero1, List<int> heroesIdsToMerge)
        {
            ClashOfClickers.Documents.User.HeroData heroClone = hero1.DuplicateHero();

            if (heroClone.Level == GlobalConstants.NumLevelsInRarity[heroClone.Rank])
                return heroClone;


            for (int i = 0; i < heroesIdsToMerge.Count; i++)
            {
                ClashOfClickers.Documents.User.HeroData hero = UserManager.Instance.GetAllyHeroDataById(heroesIdsToMerge[i]);

                heroClone.ExperiencePoints += EconomyManager.Instance.CalculateExperiencePointsByMerge(heroClone, hero);

                // Hacemos que pueda subir mas de un nivel por el merge de Heroes
                CocInt increment = heroClone.ExperiencePoints - EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(heroClone);
                while (increment >= 0)
                {
                    heroClone.Level++;

                    // Reaching the rarity's cap ends the preview with experience cleared, the same
                    // as in MergeCards.
                    if (heroClone.Level == GlobalConstants.NumLevelsInRarity[heroClone.Rank])
                    {
                        heroClone.ExperiencePoints = 0;
                        return heroClone;
                    }

                    heroClone.ExperiencePoints = increment;
                    increment -= EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(heroClone);
                }
            }
            return heroClone;
        }


        #region AUXILIAR


        /// <summary>
        /// 0.25 is a quarter of full life, and ModifyLife clamps the sum at 1.
        /// </summary>
        private bool UseLifePotionS(HeroData heroData)
        {
            if (UserManager.Instance.LifePotionS > 0 && heroData != null)
            {
                UserManager.Instance.ModifyLifePotionS(-1, "Heroes");
                ModifyLife(heroData, heroData.Hp + 0.25f);
                return true;
            }
            return false;
        }


        private bool UseLifePotionM(HeroData heroData)
        {
            if (UserManager.Instance.LifePotionM > 0 && heroData != null)
            {
                UserManager.Instance.ModifyLifePotionM(-1, "Heroes");
                ModifyLife(heroData, heroData.Hp + 1f);
                return true;
            }
            return false;
        }


        /// <summary>
        /// On prestige, every ally hero is revived, whether alive or dead.
        /// </summary>
        private void OnPrestigeHandler(object sender, EventArgs e)
        {
            RevivePlayerHeroes();
        }


        /// <summary>
        /// Only ally heroes are handled: their saved life drops to 0 and they join the list that is
        /// polled for revive. Modifiers are recomputed only when the hero is in the player deck,
        /// since only deck heroes contribute skills.
        /// </summary>
        private void OnDeadAllyHandler(Fighter fighter, EventArgs e)
        {
            if (fighter is HeroAlly)
            {
                HeroAlly heroAlly = fighter as HeroAlly;
                HeroData heroData = UserManager.Instance.GetAllyHeroDataById(heroAlly.HeroId);
                AnalyticsManager.Instance.SendEventHeroDead(heroData);

                UserManager.Instance.SetAllyHeroHp(heroAlly.HeroId, 0);

                _unavailableHeroes.Add(heroData);

                if (ExistsInDeck(HeroesManager.Instance.DeckPlayerHeroes, heroAlly.HeroId))
                {
                    BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                    BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
                }
            }
        }


        private void OnDeadEnemyHandler(Fighter fighter, EventArgs e)
        {
            if (fighter is HeroEnemy)
            {
                HeroEnemy heroEnemy = fighter as HeroEnemy;

                if (ExistsInDeck(HeroesManager.Instance.DeckEnemyHeroes, heroEnemy.HeroId))
                {
                    // AddHeroEnemyDeck sets each enemy slot's id to its slot index, so the id
                    // indexes the array directly.
                    DeckEnemyHeroes[heroEnemy.HeroId].IsAlive = false;
                    BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                    BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
                }


            }
        }


        /// <summary>
        /// Marks the deck slot as fighting, so its combat skills start applying and
        /// CanSpawnAllyHero refuses a second spawn; heroes that are not in the deck are ignored.
        /// </summary>
        private void SpawnHeroAllyHandler(GameBattleManager g, SpawnHeroEventArgs e)
        {
            int heroIndex = GetIndInDeck(DeckPlayerHeroes, e.HeroId);

            if (heroIndex != -1)
            {
                DeckPlayerHeroes[heroIndex].IsInBattle = true;
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
                HeroData heroData = UserManager.Instance.GetAllyHeroDataById(e.HeroId);
                // Counts spawns since the last revive; ReviveHero resets this count to 0.
                heroData.NumBattlesBeforeDead++;
                AnalyticsManager.Instance.SendEventHeroUsed(heroData);
            }
               
        }


        private void SpawnHeroEnemyHandler(GameBattleManager g, SpawnHeroEventArgs e)
        {
            // The enemy spawn event carries the slot index as its hero id.
            int heroIndex = e.HeroId;

            if (heroIndex != -1)
            {
                DeckEnemyHeroes[heroIndex].IsInBattle = true;
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
            }
        }


        /// <summary>
        /// Clears the fighting flag on every occupied slot of both decks, then recomputes so combat
        /// skills stop applying; passives are not affected because they ignore the flag.
        /// </summary>
        private void OnBattleEndResultHandler(GameBattleManager g, BattleEndResultEventArgs e)
        {
            for (int i = 0; i < DeckPlayerHeroes.Length; i++)
            {
                if (DeckPlayerHeroes[i].HeroId != -1)
                {
                    DeckPlayerHeroes[i].IsInBattle = false;
                }
            }

            for (int i = 0; i < DeckEnemyHeroes.Length; i++)
            {
                if (DeckEnemyHeroes[i].HeroId != -1)
                {
                    DeckEnemyHeroes[i].IsInBattle = false;
                }
            }

            BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
            BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
        }


        /// <summary>
        /// Runs when BehaviourModifiersManager recomputes combat modifiers. Each alive, fighting
        /// deck hero runs its type 0 skills, passing true for allies and false for enemies. Several
        /// combat skills on one hero all run, unlike power-ups, where only the first counts.
        /// </summary>
        private void OnComputeGlobalCombatModifiersHandler(BehaviourModifiersManager sender, EventArgs e)
        {
            DocHero doc;
            for (int i = 0; i < DeckPlayerHeroes.Length; i++)
            {
                HeroDeckPlayer heroDeck = DeckPlayerHeroes[i];
                if (heroDeck.HeroId != -1 && heroDeck.IsAlive && heroDeck.IsInBattle)
                {
                    doc = EconomyManager.Instance.GetHeroes(heroDeck.HeroType);
                    if (doc.Skill1Type == 0) // Combat
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill1, heroDeck.GetSkillLevel(1), true);
                    }
                    if (doc.Skill2Type == 0) // Combat
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill2, heroDeck.GetSkillLevel(2), true);
                    }
                    if (doc.Skill3Type == 0) // Combat
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill3, heroDeck.GetSkillLevel(3), true);
                    }
                }
            }
            for (int i = 0; i < DeckEnemyHeroes.Length; i++)
            {
                HeroDeckEnemy heroDeck = DeckEnemyHeroes[i];
                if (heroDeck.HeroId != -1 && heroDeck.IsAlive && heroDeck.IsInBattle)
                {
                    doc = EconomyManager.Instance.GetHeroes(heroDeck.HeroType);
                    if (doc.Skill1Type == 0) // Combat
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill1, heroDeck.GetSkillLevel(1), false);
                    }
                    if (doc.Skill2Type == 0) // Combat
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill2, heroDeck.GetSkillLevel(2), false);
                    }
                    if (doc.Skill3Type == 0) // Combat
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill3, heroDeck.GetSkillLevel(3), false);
                    }
                }
            }
        }


        /// <summary>
        /// Passives (type 1) run for every alive, occupied player slot whether or not the hero is
        /// fighting; enemy slots contribute no passives.
        /// </summary>
        private void OnComputeGlobalPassiveModifiersHandler(BehaviourModifiersManager sender, EventArgs e)
        {
            DocHero doc;
            for (int i = 0; i < DeckPlayerHeroes.Length; i++)
            {
                HeroDeckPlayer heroDeck = DeckPlayerHeroes[i];
                if (heroDeck.HeroId != -1 && heroDeck.IsAlive)
                {
                    doc = EconomyManager.Instance.GetHeroes(heroDeck.HeroType);
                    if (doc.Skill1Type == 1) // Passive
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill1, heroDeck.GetSkillLevel(1), true);
                    }
                    if (doc.Skill2Type == 1) // Passive
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill2, heroDeck.GetSkillLevel(2), true);
                    }
                    if (doc.Skill3Type == 1) // Passive
                    {
                        BehaviourModifiersManager.Instance.RunSkillHero(doc.Skill3, heroDeck.GetSkillLevel(3), true);
                    }
                }
            }
        }


        /// <summary>
        /// Runs only after documents are loaded and while a screen that shows heroes is visible. At
        /// most one hero is revived per call: after removing it, the method returns, which also
        /// skips the life check for that call, and the rest of the list is checked on later calls.
        /// </summary>
        void UpdateHeroes()
        {
            if (UserManager.Instance.InitPostDocumentLoadDone && IsAnyPanelWithHeroesActive())
            {
                // Check activation heroes
                for (int i = 0; i < _unavailableHeroes.Count; i++)
                {
                    if (!_unavailableHeroes[i].IsAlive)
                    {
                        CheckReviveAllyHero(_unavailableHeroes[i]);
                        if (_unavailableHeroes[i].IsAlive)
                        {
                            _unavailableHeroes.Remove(_unavailableHeroes[i]);
                            return;
                        }
                    }
                }


                // Check life heroes
                var heroEnumerator = UserManager.Instance.GetAllyHeroDataEnumerator();
                while (heroEnumerator.MoveNext())
                {
                    CheckAddLifeAllyHero(heroEnumerator.Current.Value);
                }
            }
        }


        /// <summary>
        /// These are the five screens that show hero life. Away from them no revive or regeneration
        /// is computed, but both catch up from their stored dates once one of these screens opens.
        /// </summary>
        bool IsAnyPanelWithHeroesActive()
        {
            return ScreenManager.Instance.IsScreenVisible<BuilderPrefightScreenController>()
                || ScreenManager.Instance.IsScreenVisible<BuilderPanelHeroesScreenController>()
                || ScreenManager.Instance.IsScreenVisible<BattleScreenController>()
                || ScreenManager.Instance.IsScreenVisible<BattleResultScreenController>()
                || ScreenManager.Instance.IsScreenVisible<BuilderHeroInfoScreenController>();
        }


        /// <summary>
        /// A hero is revived only while dead and once its remaining revive time has reached 0 or
        /// below.
        /// </summary>
        void CheckReviveAllyHero(HeroData heroData)
        {
            if (!heroData.IsAlive            
                && GetHeroSecondsLeftToRevive(heroData) <= 0)
            {
                ReviveHero(heroData);
            }
        }


        /// <summary>
        /// Sets life, clamped at 1, and raises the deck event. Modifiers are recomputed only when a
        /// deck hero comes back from dead, since the skill handlers filter on IsAlive.
        /// </summary>
        void ModifyLife(HeroData heroData, float newLife)
        {
            bool wasDead = !heroData.IsAlive;

            if (newLife >= 1)
            {
                heroData.Hp = 1;
                
            } else
            {
                heroData.Hp = newLife;
            }

            NotifyDeckUpdated();

            if (ExistsInDeck(DeckPlayerHeroes, heroData.Id) && wasDead)
            {
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
            }
        }


        /// <summary>
        /// Out of battle, each whole recovery interval since AddLifeDate adds HeroesAmountAddLife,
        /// capped at full life, and the leftover time is dropped because AddLifeDate is reset to
        /// now. Example: a 60 s interval with a modifier of -0.5 becomes 30 s, so 95 s elapsed
        /// gives three steps and loses 5 s.
        /// </summary>
        void CheckAddLifeAllyHero(HeroData heroData)
        {
            TimeSpan elapsed = TimeUtil.Instance.Now() - heroData.AddLifeDate;
            float elapsedSeconds = (float)elapsed.TotalSeconds;

            float timeBetweenLifeRecovery = EconomyManager.Instance.GetDocTierHeroes(heroData.Rank, (int)heroData.Type, heroData.Level).TimeAddLife
                * (1f + BehaviourModifiersManager.Instance.SpeedTimeRecoveryLifeHeroesModifierValue + EconomyManager.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkHeroLifeRecoverTimeModifier, 0, 0));

            // While a battle is playing, the timer is pushed to now on each call, so no
            // regeneration builds up during battle.
            if (GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Playing)
            {
                heroData.AddLifeDate = TimeUtil.Instance.Now();
            }
            else if (heroData.IsAlive && heroData.Hp < 1 && elapsedSeconds >= timeBetweenLifeRecovery && timeBetweenLifeRecovery > 0)
            {
                // The interval > 0 check in the condition above keeps this loop from running
                // forever when modifiers bring the interval to 0 or below.
                while (elapsedSeconds >= timeBetweenLifeRecovery)
                {
                    bool wasUnderThanThreshold = heroData.Hp < EconomyManager.GlobalParameters.HeroLifeThresholdForPotion;    
                    if (heroData.Hp + EconomyManager.GlobalParameters.HeroesAmountAddLife > 1)
                    {
                        ModifyLife(heroData, 1);
                    } else
                    {
                        ModifyLife(heroData, heroData.Hp + EconomyManager.GlobalParameters.HeroesAmountAddLife);
                    }
                    elapsedSeconds -= timeBetweenLifeRecovery;


                    // The potion-threshold event fires once, on the step that carries life from
                    // below the threshold to at or above it.
                    if (wasUnderThanThreshold && heroData.Hp >= EconomyManager.GlobalParameters.HeroLifeThresholdForPotion)
                    {
                        NotifyHeroOverPotionThreshold(heroData.Id);
                    }
                }

                heroData.AddLifeDate = TimeUtil.Instance.Now();
                NotifyDeckUpdated();
            }


            if (heroData.Hp > 1)
            {
                heroData.Hp = 1;
            }
        }


        /// <summary>
        /// Restores full life, restarts the regeneration timer and clears the battle count. The
        /// deck event fires before modifiers are recomputed, and the revive event fires last with
        /// the hero id.
        /// </summary>
        void ReviveHero(HeroData heroData) 
        {
            heroData.Hp = 1;
            heroData.AddLifeDate = TimeUtil.Instance.Now();
            heroData.NumBattlesBeforeDead = 0;
            NotifyDeckUpdated();
            if (ExistsInDeck(DeckPlayerHeroes, heroData.Id))
            {
                BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers();
                BehaviourModifiersManager.Instance.ComputeGlobalCombatModifiers();
            }
            NotifyHeroRevive(heroData.Id);
        }


        /// <summary>
        /// Idun apples build up only while the apple modifier, truncated to int, is not zero. At 0
        /// the timer is held at now, so no time banks up before a modifier appears. Otherwise each
        /// whole TimeWaitIdunApple grants that many apples and the remainder is dropped. Example:
        /// with a 3600 s wait, 7300 s elapsed and a value of 1, the hero gets 2 apples and loses
        /// 100 s.
        /// </summary>
        void UpdateParametersRelatedHeroes()
        {
            if (UserManager.Instance.InitPostDocumentLoadDone)
            {
                // Check Idun's Apple
                if ((int)BehaviourModifiersManager.Instance.IdunAppleByTimeModifierValue == 0)
                {
                    UserManager.Instance.IdunApplesTime = TimeUtil.Instance.Now(); // Para que no empiece a contar con los Modifiers
                }
                else
                {
                    TimeSpan elapsed = TimeUtil.Instance.Now() - UserManager.Instance.IdunApplesTime;
                    float elapsedSeconds = (float)elapsed.TotalSeconds;
                    if (elapsedSeconds >= EconomyManager.GlobalParameters.TimeWaitIdunApple)
                    {
                        while (elapsedSeconds >= EconomyManager.GlobalParameters.TimeWaitIdunApple)
                        {
                            UserManager.Instance.ModifyIdunApples((int)BehaviourModifiersManager.Instance.IdunAppleByTimeModifierValue, "Heroes");
                            elapsedSeconds -= EconomyManager.GlobalParameters.TimeWaitIdunApple;
                        }

                        UserManager.Instance.IdunApplesTime = TimeUtil.Instance.Now();
                    }
                }
            }
        }


        /// <summary>
        /// Raises the skill level, consumes each listed item and charges Resource2, with no checks
        /// of its own. Items come from the same rank-major requisite entry that CanUpgradeSkill
        /// reads, at the current rank, since this method does not change Rank.
        /// </summary>
        void BuyUpgradeSkill(HeroData hero, int skill)
        {
            List<DocSkillsUpgradeRequisites> requisitesForHero = EconomyManager.Instance.GetSkillsUpgradeRequisites((int)hero.Type);

            DocSkillsUpgradeRequisites upgradeRequisites = requisitesForHero[(int)hero.Rank * hero.GetNumSkills() + skill];

            hero.SetSkillLevel(skill, hero.GetSkillLevel(skill) + 1);

            for (int iItem = 0; iItem < upgradeRequisites.CollectableItems.Length; iItem++)
            {
                UserInventory.Items item = (UserInventory.Items)Enum.Parse(typeof(UserInventory.Items), upgradeRequisites.CollectableItems[iItem]);

                SkillType skillType;
                int skillId;

                // skill 0 maps to Skill1, 1 to Skill2 and any other value to Skill3; the skill
                // type and id only build the reason string passed with each item spend.
                if (skill == 0)
                {
                    skillType = (SkillType)EconomyManager.Instance.GetHeroes((int)hero.Type).Skill1Type;
                    skillId = EconomyManager.Instance.GetHeroes((int)hero.Type).Skill1;
                }
                else if (skill == 1)
                {
                    skillType = (SkillType)EconomyManager.Instance.GetHeroes((int)hero.Type).Skill2Type;
                    skillId = EconomyManager.Instance.GetHeroes((int)hero.Type).Skill2;
                }
                else
                {
                    skillType = (SkillType)EconomyManager.Instance.GetHeroes((int)hero.Type).Skill3Type;
                    skillId = EconomyManager.Instance.GetHeroes((int)hero.Type).Skill3;
                }


                string sLevel = HeroSkillsAssetsManager.Instance.GetSkillAnalName(skillType, skillId);

                UserManager.Instance.ModifyUserInventoryItem(item, -upgradeRequisites.Amounts[iItem], sLevel + "&" + hero.Type.ToString());
                // Listeners are notified after each item rather than once at the end.
                EconomyManager.Instance.NotifyOnInventoryItemChanged();
            }

            CocInt priceSkillUpgrade = GetUpgradeSkillPrice(hero);
             GameBuilderManager.Instance.UpdateResource2(-priceSkillUpgrade, false, false, "UpgradeSkill");

                CallToActionManager.Instance.EnableHeroesNotification(false, hero.Id, false);
                CallToActionManager.Instance.CheckHeroesNotification();
        }

        /// <summary>
        /// Adds the consumed hero's merge experience to hero1, then levels up while the surplus
        /// covers the next threshold, carrying the rest forward. It stops at the rarity cap,
        /// clamping the level to it, or when the next threshold is 0 or below, where the surplus
        /// would never shrink; in both cases experience is cleared.
        /// </summary>
        void MergeCards(HeroData hero1, int hero2Id)
        {
            HeroData hero2 = UserManager.Instance.GetAllyHeroDataById(hero2Id);

            hero1.ExperiencePoints += EconomyManager.Instance.CalculateExperiencePointsByMerge(hero1, hero2);

            // Hacemos que pueda subir mas de un nivel por el merge de Heroes
            CocInt increment = hero1.ExperiencePoints - EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(hero1);
            while (increment >= 0)
            {
                hero1.Level += 1;

                if (hero1.Level >= GlobalConstants.NumLevelsInRarity[hero1.Rank] 
                    || EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(hero1) <= 0)
                {
                    hero1.ExperiencePoints = 0;
                    increment = -1;

                    // Si hay que hacer rounding del Nivel de rareza
                    if (hero1.Level >= GlobalConstants.NumLevelsInRarity[hero1.Rank] )
                    {
                        hero1.Level = GlobalConstants.NumLevelsInRarity[hero1.Rank];
                    }
                }
                else
                {
                    hero1.ExperiencePoints = increment;
                    increment -= EconomyManager.Instance.CalculateExperiencePointsThresholdForLevelAndRank(hero1);
                }
            }

            UserManager.Instance.LastUpgradedHeroId = hero1.Id;

            int indAllyDeck;
            // A consumed hero sitting in the deck is unslotted first, which recomputes modifiers
            // and raises the deck event, before its record is deleted.
            if ((indAllyDeck = GetIndInDeck(DeckPlayerHeroes, hero2.Id)) >= 0)
            {
                RemoveHeroAllyDeck(indAllyDeck);
            }

            UserManager.Instance.RemoveHero(hero2Id);
            NotifyHeroRemoved(hero2Id);

        }


        /// <summary>
        /// Each Notify method checks for null, because in C# an event with no handlers is null.
        /// </summary>
        void NotifyHeroRevive(int heroId)
        {
            if (OnHeroRevive != null)
            {
                OnHeroRevive(this, EventArgs.Empty, heroId);
            }
        }


        void NotifyHeroOverPotionThreshold(int heroId)
        {
            if (OnHeroOverPotionThreshold != null)
            {
                OnHeroOverPotionThreshold(this, new HeroEventArgs(heroId));
            }
        }


        void NotifyDeckUpdated()
        {
            if (OnDeckUpdated != null)
            {
                OnDeckUpdated(this, EventArgs.Empty);
            }
        }


        void NotifyBuyIdunApple()
        {
            if (OnBuyIdunApple != null)
            {
                OnBuyIdunApple(this, EventArgs.Empty);
            }
        }


        void NotifyBuyLifePotionS()
        {
            if (OnBuyLifePotionS != null)
            {
                OnBuyLifePotionS(this, EventArgs.Empty);
            }
        }


        void NotifyBuyLifePotionM()
        {
            if (OnBuyLifePotionM != null)
            {
                OnBuyLifePotionM(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Marked obsolete; it sets both timers to now and life to full without touching the lists
        /// or raising events.
        /// </summary>
        [Obsolete("Esto ya no tiene sentido, los heroes no se activan, borrar metodo")]
        void ActivateHero(HeroData heroData, int heroInd)
        {
            heroData.AddLifeDate = TimeUtil.Instance.Now();
            heroData.DeadDate = TimeUtil.Instance.Now();
            heroData.Hp = 1f;
        }
        #endregion


        /// <summary>
        /// Revives every ally hero, dead or alive, so each returns to full life with a cleared
        /// battle count and raises its own deck and revive events.
        /// </summary>
        public void RevivePlayerHeroes()
        {
            var heroEnumerator = UserManager.Instance.GetAllyHeroDataEnumerator();
            while (heroEnumerator.MoveNext())
            {
                ReviveHero(heroEnumerator.Current.Value);
            }
        }


        /// <summary>
        /// Looks only in heroType1's affinity list, so the relation can be one-way; negative types
        /// return false.
        /// </summary>
        public bool AffinityWith(int heroType1, int heroType2)
        {
            if (heroType1 < 0 || heroType2 < 0)
            {
                return false;
            }

            List<DocHeroesAffinity> heroesAffinity = EconomyManager.Instance.GetHeroesAffinity(heroType1);

            for (int i = 0; i < heroesAffinity.Count; i++)
            {
                if (heroesAffinity[i].AffinityWith == heroType2)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Sums Values[0] of every affinity a deck hero has toward the hero in an adjacent slot,
        /// for the given modifier id. Adjacency is by slot position, so slots 0 and 2 are not
        /// neighbours, and an empty middle slot breaks both links. Mutual affinities count once
        /// from each hero. Example: slots 0 and 1 each list the other for modifier 5 with 0.1,
        /// giving 0.2.
        /// </summary>
        public float AffinityModifier(int indexBehaviourModifier)
        {
            float val = 0f;
            for (int i = 0; i < DeckPlayerHeroes.Length; i++)
            {
                if (DeckPlayerHeroes[i].HeroId != -1)
                {
                    int heroType = (int)UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i].HeroId).Type;

                    // Negative hero types are skipped, as in AffinityWith.
                    if (heroType < 0)
                    {
                        continue;
                    }

                    List<DocHeroesAffinity> heroesAffinity = EconomyManager.Instance.GetHeroesAffinity(heroType);
                    for (int j = 0; j < heroesAffinity.Count; j++)
                    {
                        if (i != 0 && DeckPlayerHeroes[i - 1].HeroId != -1)
                        {
                            int prevHeroType = (int)UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i - 1].HeroId).Type;
                            if (heroesAffinity[j].AffinityWith == prevHeroType && heroesAffinity[j].ModifierId == indexBehaviourModifier)
                            {
                                val += heroesAffinity[j].Values[0];
                            }
                        }
                        if (i < DeckPlayerHeroes.Length - 1 && DeckPlayerHeroes[i + 1].HeroId != -1)
                        {
                            int nextHeroType = (int)UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i + 1].HeroId).Type;
                            if (heroesAffinity[j].AffinityWith == nextHeroType && heroesAffinity[j].ModifierId == indexBehaviourModifier)
                            {
                                val += heroesAffinity[j].Values[0];
                            }
                        }
                    }
                }
            }
            return val;
        }


        /// <summary>
        /// Uses the same adjacency walk as AffinityModifier, matched by power-up name, and adds
        /// every entry of Values into four sums, position by position.
        /// </summary>
        public List<float> AffinitySkill(string metaSkill)
        {
            // Four sums are preset, so they hold entries with up to four values.
            List<float> vals = new List<float>() {0f, 0f, 0f, 0f};

            for (int i = 0; i < DeckPlayerHeroes.Length; i++)
            {
                if (DeckPlayerHeroes[i].HeroId != -1)
                {
                    int heroType = (int)UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i].HeroId).Type;
                    if (heroType < 0)
                    {
                        continue;
                    }
                    List<DocHeroesAffinity> heroesAffinity = EconomyManager.Instance.GetHeroesAffinity(heroType);
                    for (int j = 0; j < heroesAffinity.Count; j++)
                    {
                        if (i != 0 && DeckPlayerHeroes[i - 1].HeroId != -1)
                        {
                            int prevHeroType = (int)UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i - 1].HeroId).Type;
                            if (i != 0 && heroesAffinity[j].AffinityWith == prevHeroType && heroesAffinity[j].PowerUpName == metaSkill)
                            {
                                for (int k = 0; k < heroesAffinity[j].Values.Length; k++)
                                {
                                    vals[k] += heroesAffinity[j].Values[k];
                                }
                            }
                        }
                        if (i < DeckPlayerHeroes.Length - 1 && DeckPlayerHeroes[i + 1].HeroId != -1)
                        {
                            int nextHeroType = (int)UserManager.Instance.GetAllyHeroDataById(DeckPlayerHeroes[i + 1].HeroId).Type;
                            if (heroesAffinity[j].AffinityWith == nextHeroType && heroesAffinity[j].PowerUpName == metaSkill)
                            {
                                for (int k = 0; k < heroesAffinity[j].Values.Length; k++)
                                {
                                    vals[k] += heroesAffinity[j].Values[k];
                                }
                            }
                        }
                    }
                }
            }
            return vals;
        }



        void NotifyPlayerLevelChange(int newLevel)
        {
            if (OnPlayerLevelChange != null)
            {
                OnPlayerLevelChange(newLevel);
            }
        }


        void NotifyHeroRankUp()
        {
            if (OnHeroRankUp != null)
            {
                OnHeroRankUp(this, EventArgs.Empty);
            }
        }

        void NotifyHeroAdded(int heroId)
        {
            if (OnHeroAdded != null)
            {
                OnHeroAdded(this, new HeroEventArgs(heroId));
            }
        }

        void NotifyHeroRemoved(int heroId)
        {
            if (OnHeroRemoved != null)
            {
                OnHeroRemoved(this, new HeroEventArgs(heroId));
            }
        }


        /// <summary>
        /// Compares the two heroes' document arquetypes, so any two out-of-range values both read
        /// as A and match.
        /// </summary>
        public bool SameArquetype(HeroData hero1, HeroData hero2)
        {
            return GetArquetype((int)hero1.Type) == GetArquetype((int)hero2.Type);
        }

        /// <summary>
        /// Reads the arquetype index from the hero document; any value outside the enum's range
        /// falls back to A.
        /// </summary>
        public Fighter.FighterArquetype GetArquetype(int heroType)
        {
            int index = EconomyManager.Instance.GetHeroes(heroType).Arquetype;
            if (index >= 0 && index < Enum.GetNames(typeof(Fighter.FighterArquetype)).Length)
                return (Fighter.FighterArquetype)index;

            return Fighter.FighterArquetype.A;
        }
    }
}
