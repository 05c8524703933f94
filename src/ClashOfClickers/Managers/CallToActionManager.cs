/*
 * Drives the notification markers on the builder menu buttons and on the shop, prestige and hero
 * screens. Init subscribes to economy, gacha, hero, event and shop events, removing each one first
 * so a repeated Init doesn't double them. It also sizes the per-index flag arrays from the economy
 * counts, so the Check and Enable methods must not run before it. For gachas, shop items and gem
 * deals, each index keeps an enable flag (the notification is currently lit) and a seen flag (the
 * matching shop page closed while it was lit). A lit entry stays lit until that page closes, and a
 * seen entry is not lit again until the flags are rebuilt. Heroes, skills, upgrades and the ship
 * instead recompute their state from other managers on each relevant event.
 */
using System.Collections.Generic;

using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using System;

namespace ClashOfClickers.Managers
{
    using ClashOfClickers.UI;
    using static ClashOfClickers.Documents.User;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CallToActionManager : Singleton<CallToActionManager>
    {
        /// <summary>
        /// Per gacha, whether its notification is lit. The shop-close handler reads it to choose
        /// which entries to mark seen.
        /// </summary>
        private bool[] _gachaNotificationEnable;
        /// <summary>
        /// Per gacha, set once the gacha page closes while that gacha was lit. A true entry blocks
        /// relighting.
        /// </summary>
        private bool[] _gachaNotificationSeen;

        private bool[] _itemsNotificationEnable;
        private bool[] _itemsNotificationSeen;

        private bool[] _gemsNotificationEnable;
        private bool[] _gemsNotificationSeen;

        /// <summary>
        /// Entries below the first meta skill after power-ups start true, so they never count. The
        /// rest start false.
        /// </summary>
        private bool[] _metaSkillsNotificationSeen;

        public void Init()
        {
            Singleton<EconomyManager>.Instance.OnUpgradeDiscovery -= OnUpgradeDiscovery;
            Singleton<EconomyManager>.Instance.OnUpgradeDiscovery += OnUpgradeDiscovery;

            Singleton<EconomyManager>.Instance.OnUpgradeLevelUp -= OnUpgradeLevelUp;
            Singleton<EconomyManager>.Instance.OnUpgradeLevelUp += OnUpgradeLevelUp;

            Singleton<EconomyManager>.Instance.OnC1EconomyChange -= OnC1CurrencyEconomyChange;
            Singleton<EconomyManager>.Instance.OnC1EconomyChange += OnC1CurrencyEconomyChange;

            Singleton<EconomyManager>.Instance.OnC2EconomyChange -= OnC2CurrencyEconomyChange;
            Singleton<EconomyManager>.Instance.OnC2EconomyChange += OnC2CurrencyEconomyChange;

            Singleton<EconomyManager>.Instance.OnHCEconomyChange -= OnHardCurrencyEconomyChange;
            Singleton<EconomyManager>.Instance.OnHCEconomyChange += OnHardCurrencyEconomyChange;

            Singleton<EconomyManager>.Instance.OnPPEconomyChange -= OnPrestigePointsEconomyChange;
            Singleton<EconomyManager>.Instance.OnPPEconomyChange += OnPrestigePointsEconomyChange;

            Singleton<HeroesManager>.Instance.OnHeroRankUp -= OnHeroesChange;
            Singleton<HeroesManager>.Instance.OnHeroRankUp += OnHeroesChange;

            Singleton<GachaManager>.Instance.OnGachaAvailabilityChange -= OnGachaAvailabilityChangeHandler;
            Singleton<GachaManager>.Instance.OnGachaAvailabilityChange += OnGachaAvailabilityChangeHandler;

            Singleton<GachaManager>.Instance.OnGachaAffordabilityChange -= OnGachaAffordabilityChangeHandler;
            Singleton<GachaManager>.Instance.OnGachaAffordabilityChange += OnGachaAffordabilityChangeHandler;

            Singleton<GameBuilderManager>.Instance.OnCloseShopPage -= OnCloseShopPageHandler;
            Singleton<GameBuilderManager>.Instance.OnCloseShopPage += OnCloseShopPageHandler;

            Singleton<GameBuilderManager>.Instance.OnPrestige -= OnPrestigeHandler;
            Singleton<GameBuilderManager>.Instance.OnPrestige += OnPrestigeHandler;

            Singleton<EventManager>.Instance.OnItemDealEventChange -= OnItemDealEventChangeHandler;
            Singleton<EventManager>.Instance.OnItemDealEventChange += OnItemDealEventChangeHandler;

            Singleton<EventManager>.Instance.OnGemDealGemEventChange -= OnGemsDealEventChangeHandler;
            Singleton<EventManager>.Instance.OnGemDealGemEventChange += OnGemsDealEventChangeHandler;

            Singleton<ScreenManager>.Instance.OnScreenTransitionEnd -= OnScreenTransitionEnd;
            Singleton<ScreenManager>.Instance.OnScreenTransitionEnd += OnScreenTransitionEnd;

            Singleton<EconomyManager>.Instance.OnInventoryItemChanged -= OnInventoryItemChangedHandler;
            Singleton<EconomyManager>.Instance.OnInventoryItemChanged += OnInventoryItemChangedHandler;

            Singleton<GameBuilderManager>.Instance.OnOpenUpgradesMenu -= OnOpenUpgradesMenuHandler;
            Singleton<GameBuilderManager>.Instance.OnOpenUpgradesMenu += OnOpenUpgradesMenuHandler;


            InitGachaNotificationEnable();
            InitGachaNotificationSeen();

            InitItemsNotificationEnable();
            InitItemsNotificationSeen();

            InitGemsNotificationEnable();
            InitGemsNotificationSeen();

            InitMetaSkillsNotificationSeen();
        }



        /// <summary>
        /// Only turns notifications on. A gacha lights if it has a cooldown and is available, or if
        /// it isn't free and can be bought now, and in both cases only while it is unseen. Turning
        /// notifications off is left to EnableGachaNotification and the shop-close handler.
        /// </summary>
        public void CheckGachaNotification()
        {
            for (int i = 0; i < Singleton<EconomyManager>.Instance.GetGachasCount(); i++)
            {
                if (Singleton<GachaManager>.Instance.HasCooldown(i) && Singleton<GachaManager>.Instance.IsGachaAvailable(i))
                {
                    if (!_gachaNotificationSeen[i])
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, true);
                        BuilderShopMainScreenController.ScreenController.EnableGachaNotificationIcon(i, true);
                        _gachaNotificationEnable[i] = true;
                    }
                }
                
                // Paid gachas light when affordable, independent of the cooldown check above. A
                // gacha meeting both conditions just repeats the same calls.
                if (!Singleton<GachaManager>.Instance.IsFreeGacha(i) && Singleton<GachaManager>.Instance.CanBuyGacha(i, false))
                {
                    if (!_gachaNotificationSeen[i])
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, true);
                        BuilderShopMainScreenController.ScreenController.EnableGachaNotificationIcon(i, true);
                        _gachaNotificationEnable[i] = true;
                    }

                }
            }
        }

        /// <summary>
        /// Turning off always goes through, but turning on works only for an unseen index. For
        /// example, enabled=true with seen[2]=true does nothing, while enabled=false clears index 2
        /// whatever its seen flag. Turning off also passes false for the Shop menu button, which is
        /// why callers follow this with a Check pass that relights anything still pending.
        /// </summary>
        public void EnableGachaNotification(int gachaIndex, bool enabled)
        {
            if (!enabled || !_gachaNotificationSeen[gachaIndex])
            {
                Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, enabled);
                BuilderShopMainScreenController.ScreenController.EnableGachaNotificationIcon(gachaIndex, enabled);
                _gachaNotificationEnable[gachaIndex] = enabled;
            }
        }

        /// <summary>
        /// Lights the notification for each shop item whose deal is active and unseen.
        /// IsItemDealActive is indexed by shop-item index and must be at least GetShopItemsCount
        /// long.
        /// </summary>
        public void CheckItemNotification()
        {
            for (int i = 0; i < Singleton<EconomyManager>.Instance.GetShopItemsCount(); i++)
            {
                if (Singleton<EventManager>.Instance.IsItemDealActive[i])
                {
                    if (!_itemsNotificationSeen[i])
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, true);
                        BuilderShopMainScreenController.ScreenController.EnableItemNotificationIcon(i, true);
                        _itemsNotificationEnable[i] = true;
                    }
                }
            }
        }

        public void EnableItemNotification(int itemsIndex, bool enabled)
        {
            if (!enabled || !_itemsNotificationSeen[itemsIndex])
            {
                Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, enabled);
                BuilderShopMainScreenController.ScreenController.EnableItemNotificationIcon(itemsIndex, enabled);
                _itemsNotificationEnable[itemsIndex] = enabled;
            }
        }

        /// <summary>
        /// Follows the same pattern as items, but the shop has one gems icon for all deals, so any
        /// active unseen gem deal lights it. Per-index state lives only in the two gem flag arrays.
        /// </summary>
        public void CheckGemsNotification()
        {
            for (int i = 0; i < Singleton<EconomyManager>.Instance.GetShopGemsCount(); i++)
            {
                if (Singleton<EventManager>.Instance.IsGemDealGemActive[i])
                {
                    if (!_gemsNotificationSeen[i])
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, true);
                        BuilderShopMainScreenController.ScreenController.EnableGemsNotificationIcon(true);
                        _gemsNotificationEnable[i] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Because the icon is shared, disabling one gem index turns the single gems icon off even
        /// if another deal is still active. The Check that follows in the event handlers relights
        /// it.
        /// </summary>
        public void EnableGemsNotification(int gemsIndex, bool enabled)
        {
            if (!enabled || !_gemsNotificationSeen[gemsIndex])
            {
                Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Shop, enabled);
                BuilderShopMainScreenController.ScreenController.EnableGemsNotificationIcon(enabled);
                _gemsNotificationEnable[gemsIndex] = enabled;
            }
        }

        /// <summary>
        /// Scans meta skills starting from the first one after power-ups and stops at the first
        /// buyable, unseen one, lighting the prestige and skill-tree notifications; if none
        /// qualify, it switches them off. For example, with start 3, count 10 and skill 5 buyable,
        /// indices 3 to 5 are checked and then the scan ends.
        /// </summary>
        public void CheckMetaSkillsNotification()
        {
            bool notification = false;
            for (int i = Singleton<MetaSkillManager>.Instance.GetFirstMetaSkillAfterPowerUps(); i < Singleton<EconomyManager>.Instance.GetMetaSkillsCount() && !notification; i++)
            {
                if (Singleton<MetaSkillManager>.Instance.CanBuyMetaSkill(i))
                {
                    if (!_metaSkillsNotificationSeen[i])
                    {
                        EnableSkillTreeNotification(true);
                        notification = true;
                    }
                }
            }
            if (!notification)
            {
                EnableSkillTreeNotification(false);
            }
        }

        /// <summary>
        /// Sets the Prestige menu button, the prestige panel and the skill tree screen together, so
        /// all three stay in step.
        /// </summary>
        public void EnableSkillTreeNotification(bool enabled)
        {
            Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Prestige, enabled);
            BuilderPanelPrestigeScreenController.ScreenController.EnableSkillTreeNotification(enabled);
            BuilderSkillTreeScreenController.ScreenController.EnableNotifications(enabled);

            
        }


        /// <summary>
        /// Clears every hero notification first, then relights from current data. A hero not yet
        /// seen lights its card. A hero with an upgradable, affordable skill, or an ascendable,
        /// affordable rarity, lights its card and the ascend marker. Because of the clear, this is
        /// a full recompute, so it runs on hero rank-up, C2 currency change and inventory change.
        /// </summary>
        public void CheckHeroesNotification()
        {
            // A heroId of -1 routes to the heroes panel's DisableNotifications instead of to a
            // single card.
            EnableHeroesNotification(false, -1, false);
            bool notification = false;
            Dictionary<int, HeroData>.Enumerator heroList = Singleton<UserManager>.Instance.GetAllyHeroDataEnumerator();
            while (heroList.MoveNext())
            {
                int heroId = heroList.Current.Key;
                HeroData heroData = heroList.Current.Value;
                bool heroSeen = Singleton<UserManager>.Instance.GetHeroSeen(heroId);
                if (!heroSeen)
                {
                    EnableHeroesNotification(true, heroId, false);
                    notification = true;
                }

                // A hero entry may have null data. Its skill and rarity checks are skipped, but an
                // unseen hero still lights.
                if(heroData!=null)
                {
                    for (int i = 0; i < heroData.GetNumSkills(); i++)
                    {
                        if (Singleton<HeroesManager>.Instance.CanUpgradeSkill(heroData, i) && Singleton<HeroesManager>.Instance.CanPayUpgradeSkill(heroData))
                        {
                            EnableHeroesNotification(true, heroId, true);
                            notification = true;
                        }
                    }
                }

                if (heroData != null && Singleton<HeroesManager>.Instance.CanUpgradeRarity(heroData) && Singleton<HeroesManager>.Instance.CanPayAscend( heroData) )
                {
                    EnableHeroesNotification(true, heroId, true);
                    notification = true;
                }
            }
        }

        /// <summary>
        /// Updates the Heroes menu button and the hero info screen's marker on every call. It then
        /// updates either one hero's card, if the panel returns a card for that id, or, for id -1,
        /// calls the panel's DisableNotifications.
        /// </summary>
        public void EnableHeroesNotification(bool enabled, int heroId, bool enableAscendNotifcation)
        {
            Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Heroes, enabled);
            BuilderHeroInfoScreenController.ScreenController.EnableNotification(enableAscendNotifcation);
            if (heroId!=-1)
            {
                HeroCardControl heroCardControl = BuilderPanelHeroesScreenController.ScreenController.
                    GetHeroCardControl(heroId);

                if(heroCardControl!=null)
                {
                    heroCardControl.EnableNotification(enabled);
                }
            }  else
            {
                BuilderPanelHeroesScreenController.ScreenController.DisableNotifications();
            }
            
        }

        private void OnHeroesChange(object sender, EventArgs e)
        {
            CheckHeroesNotification();
        }

        private void OnUpgradeLevelUp(int upgradeIndex)
        {
            // After a level-up, the Upgrades button stays lit only while some discovered upgrade
            // is still unvisited.
            Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Upgrades, Singleton<EconomyManager>.Instance.CheckIfThereIsNotVisitedUpgrades());
        }

        /// <summary>
        /// A new discovery always lights the Upgrades button. It clears when the upgrades menu
        /// opens.
        /// </summary>
        private void OnUpgradeDiscovery()
        {
            Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Upgrades, true);
        }

        private void OnC1CurrencyEconomyChange(object sender, EventArgs e)
        {
            // After each C1 change, the Ship button follows whether the ship can level up.
            Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Ship, Singleton<EconomyManager>.Instance.CanShipLevelUp());
        }

        private void OnC2CurrencyEconomyChange(object sender, EventArgs e)
        {
            CheckHeroesNotification();
        }

        private void OnHardCurrencyEconomyChange(object sender, EventArgs e)
        {
            
        }

        private void OnPrestigePointsEconomyChange(object sender, EventArgs e)
        {
            // Any change in prestige points reruns the meta-skill scan.
            CheckMetaSkillsNotification();
        }

        private void OnGachaAvailabilityChangeHandler(object sender, ClashOfClickers.Event.GachaAvailabilityChangeEventArgs e)
        {
            // Applies the changed gacha first, then rescans all gachas. The rescan relights the
            // Shop button if the Enable call switched it off while another gacha still qualifies.
            EnableGachaNotification(e.GachaInd, e.IsAvailable);
            CheckGachaNotification();
        }

        private void OnGachaAffordabilityChangeHandler(object sender, ClashOfClickers.Event.GachaAvailabilityChangeEventArgs e)
        {
            // Affordability changes use the same event args type and the same handling as
            // availability changes.
            EnableGachaNotification(e.GachaInd, e.IsAvailable);
            CheckGachaNotification();
        }

        private void InitGachaNotificationEnable()
        {
            _gachaNotificationEnable = new bool[Singleton<EconomyManager>.Instance.GetGachasCount()];
            for (int i = 0; i < _gachaNotificationEnable.Length; i++)
            {
                _gachaNotificationEnable[i] = false;
            }
        }

        private void InitGachaNotificationSeen()
        {
            // Rebuilding this array clears every seen flag, which lets gachas notify again after a
            // prestige.
            _gachaNotificationSeen = new bool[Singleton<EconomyManager>.Instance.GetGachasCount()];
            for (int i = 0; i < _gachaNotificationSeen.Length; i++)
            {
                _gachaNotificationSeen[i] = false;
            }
        }

        private void InitItemsNotificationEnable()
        {
            _itemsNotificationEnable = new bool[Singleton<EconomyManager>.Instance.GetShopItemsCount()];
            for (int i = 0; i < _itemsNotificationEnable.Length; i++)
            {
                _itemsNotificationEnable[i] = false;
            }
        }

        private void InitItemsNotificationSeen()
        {
            _itemsNotificationSeen = new bool[Singleton<EconomyManager>.Instance.GetShopItemsCount()];
            for (int i = 0; i < _itemsNotificationSeen.Length; i++)
            {
                _itemsNotificationSeen[i] = false;
            }
        }

        private void InitGemsNotificationEnable()
        {
            _gemsNotificationEnable = new bool[Singleton<EconomyManager>.Instance.GetShopGemsCount()];
            for (int i = 0; i < _gemsNotificationEnable.Length; i++)
            {
                _gemsNotificationEnable[i] = false;
            }
        }

        private void InitGemsNotificationSeen()
        {
            _gemsNotificationSeen = new bool[Singleton<EconomyManager>.Instance.GetShopGemsCount()];
            for (int i = 0; i < _gemsNotificationSeen.Length; i++)
            {
                _gemsNotificationSeen[i] = false;
            }
        }

        private void InitMetaSkillsNotificationSeen()
        {
            _metaSkillsNotificationSeen = new bool[Singleton<EconomyManager>.Instance.GetMetaSkillsCount()];
            for (int i = 0; i < _metaSkillsNotificationSeen.Length; i++)
            {
                // Example: with 10 meta skills and the first after power-ups at 3, indices 0 to 2
                // start seen and 3 to 9 start unseen, matching where the meta-skill scan begins.
                if(i<Singleton<MetaSkillManager>.Instance.GetFirstMetaSkillAfterPowerUps())
                {
                    _metaSkillsNotificationSeen[i] = true;
                } else
                {
                    _metaSkillsNotificationSeen[i] = false;
                }
                
            }
        }

        /// <summary>
        /// Closing a shop page counts as seeing whatever was lit on it. Each lit, unseen entry is
        /// marked seen and switched off. The page's Check then relights only entries still unseen,
        /// meaning ones that were not lit when the page closed.
        /// </summary>
        private void OnCloseShopPageHandler(BuilderShopMainScreenView.ShopPages page)
        {
            if(page == BuilderShopMainScreenView.ShopPages.PAGE_GACHA)
            {
                for (int i = 0; i < Singleton<EconomyManager>.Instance.GetGachasCount(); i++)
                {
                    if (_gachaNotificationEnable[i] && !_gachaNotificationSeen[i])
                    {
                        // Setting seen before the Enable call does not affect the disable itself,
                        // since disabling ignores the seen flag. It does block later enables for
                        // this index.
                        _gachaNotificationSeen[i] = true;
                        EnableGachaNotification(i, false);
                    }
                }
                CheckGachaNotification();
            } else if (page == BuilderShopMainScreenView.ShopPages.PAGE_ITEMS)
            {
                for (int i = 0; i < Singleton<EconomyManager>.Instance.GetShopItemsCount(); i++)
                {
                    if (_itemsNotificationEnable[i] && !_itemsNotificationSeen[i])
                    {
                        _itemsNotificationSeen[i] = true;
                        EnableItemNotification(i, false);
                    }
                }
                CheckItemNotification();
            } else if (page == BuilderShopMainScreenView.ShopPages.PAGE_GEMS)
            {
                for (int i = 0; i < Singleton<EconomyManager>.Instance.GetShopGemsCount(); i++)
                {
                    if (_gemsNotificationEnable[i] && !_gemsNotificationSeen[i])
                    {
                        _gemsNotificationSeen[i] = true;
                        EnableGemsNotification(i, false);
                    }
                }
                CheckGemsNotification();
            }
        }

        private void OnPrestigeHandler(object sender, EventArgs e)
        {
            // Prestige rebuilds only the gacha flags, so every gacha can notify again while item
            // and gem flags carry over.
            InitGachaNotificationEnable();
            InitGachaNotificationSeen();

            CheckGachaNotification();
        }


        private void OnItemDealEventChangeHandler(object sender, ClashOfClickers.Event.ItemDealEventArgs e)
        {
            // The deal's ItemID is used as the index into the item flag arrays.
            EnableItemNotification(e.ItemID, e.Active);
            CheckItemNotification();
        }

        private void OnGemsDealEventChangeHandler(object sender, ClashOfClickers.Event.ItemDealEventArgs e)
        {
            EnableGemsNotification(e.ItemID, e.Active);
            CheckGemsNotification();
        }


        private void OnInventoryItemChangedHandler(object sender, EventArgs e)
        {
            CheckHeroesNotification();
        }

        private void OnOpenUpgradesMenuHandler()
        {
            // Discovered upgrades are marked visited before the button is cleared. That is the
            // state OnUpgradeLevelUp reads when deciding whether to relight the button.
            Singleton<EconomyManager>.Instance.SetAllDiscoveredUpgradesAsVisited();
            Singleton<GameBuilderManager>.Instance.NotificationBuilderMenu(UserManager.BuilderButtonType.Upgrades,false);
        }

        private void OnScreenTransitionEnd(ScreenController screenController, bool isTransitionIn)
        {
        }
    }
}
