/*
 * Fills and updates the gacha result panel for the gacha the player bought most recently. It reads
 * that gacha's index from GachaManager, its cost, multiple and icon from EconomyManager, and
 * balances from UserManager. `Init` hides the panel. `ShowGachaAnimationPanel(true, ...)` resets
 * it to the tap-to-summon state and fills the currency display, the summon-again and summon-more
 * prices, their button states and the stone sprite. Each call to `StartGachaSpinAndShowReward`
 * then shows one entry of `LastRewards` as either a hero or an item. `PlayHeroAudio` relies on the
 * hero index stored by the most recent reward shown.
 */
using UnityEngine;
using UnityEngine.UI;

using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using static ClashOfClickers.Documents.User;
using TaldeNor.Audio;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// A view that only reads game state through singletons and writes it into serialized UI
    /// references. Nothing here changes balances or rewards.
    /// </summary>
    public class BuilderGachaScreenView : ScreenView 
    {
        /// <summary>
        /// Root object of the whole result panel. Its `Image` component also receives the
        /// background sprite each time the panel is shown.
        /// </summary>
        [Header("Panels")]
        [SerializeField]
        GameObject _gachaAnimationPanelObject = null;
        [SerializeField]
        Graphic _gachaAnimationPanelGraphic = null;

        [Header("Gacha Animation Panel")]
        [SerializeField]
        GameObject _tapToSummonObjects = null;
        [SerializeField]
        ControlInput _tapToSummonControlInput = null;
        /// <summary>
        /// Hidden by `ResetGachaAnimationElements` on every show. Only the accessor below exposes
        /// it to other code.
        /// </summary>
        [SerializeField]
        ControlInput _tapToSkipControlInput = null;

        /// <summary>
        /// Group visible after a reward is displayed. It holds the reward info, the continue input
        /// and the summon-again buttons.
        /// </summary>
        [SerializeField]
        GameObject _afterSpinObjects = null;
        /// <summary>
        /// Exactly one of `_rewardInfoHero` and `_rewardInfoItem` is active after a reward is
        /// shown.
        /// </summary>
        [SerializeField]
        GameObject _rewardInfoHero = null;
        [SerializeField]
        GameObject _rewardInfoItem = null;
        [SerializeField]
        ControlInput _continueControlInput = null;
        [SerializeField]
        CocButton _summonAgainButton = null;
        [SerializeField]
        CocButton _summonMoreButton = null;
        [SerializeField]
        Image _summonAgainCurrencyIcon = null;
        [SerializeField]
        Image _summonMoreCurrencyIcon = null;
        [SerializeField]
        Text _summonAgainPrice = null;
        [SerializeField]
        Text _summonMorePrice = null;
        /// <summary>
        /// Parent of both summon buttons. It is hidden when the gacha is unavailable, when rewards
        /// are still pending, or when `ShouldHideSummonAgainButtons` is true.
        /// </summary>
        [SerializeField]
        GameObject _summonAgainButtonsObject = null;
        /// <summary>
        /// Shown only when the gacha's `Multiple` is greater than 1.
        /// </summary>
        [SerializeField]
        GameObject _summonMoreFatherObject = null;
        [SerializeField]
        Text _summonMoreQuantityText = null;
        /// <summary>
        /// Shows the player's balance of the currency this gacha costs. It is hidden for FREE
        /// gachas.
        /// </summary>
        [SerializeField]
        GameObject _currencyGameObject = null;
        [SerializeField]
        Image _currencyIconSprite = null;
        [SerializeField]
        Text _currencyText = null;
        /// <summary>
        /// Shows how many rewards are still to be revealed. It is visible only while that count is
        /// above zero.
        /// </summary>
        [SerializeField]
        Text _roundsLeftText = null;

        /// <summary>
        /// The animations and clips are not played here. They are exposed through the accessors for
        /// the controlling code.
        /// </summary>
        [SerializeField]
        Animation _gachaAnimation = null;
        [SerializeField]
        Animation _stoneAnim = null;
        [SerializeField]
        AnimationClip _gachaInitAnimationClip = null;
        [SerializeField]
        AnimationClip _gachaOpenAnimationClip = null;
        [SerializeField]
        Image _stoneSprite = null;
        [SerializeField]
        Animation _lightningAnimation = null;
        
        [Header("Gacha Animation Panel - Reward Info Hero")]
        [SerializeField]
        Text _rewardHeroInfoName = null;
        [SerializeField]
        Text _rewardHeroInfoRarityText = null;
        [SerializeField]
        Image _rewardHeroInfoRarityBackgroundImage = null;
        [SerializeField]
        Text _rewardHeroInfoStrengthText = null;
        [SerializeField]
        Text _rewardHeroInfoHealthText = null;
        [SerializeField]
        Text _rewardHeroInfoCountText = null;
        /// <summary>
        /// Indexed directly by `reward.Rarity`, so it needs one color for every rarity value a
        /// reward can carry.
        /// </summary>
        [SerializeField]
        Color[] _heroRarityTextColor = null;
        [SerializeField]
        GameObject _rewardHeroSprite = null;
        [SerializeField]
        Transform _heroPivot = null;

        [Header("Gacha Animation Panel - Reward Info Item")]
        [SerializeField]
        Text _rewardItemInfoName = null;
        [SerializeField]
        Text _rewardItemInfoExplanation = null;
        [SerializeField]
        Text _rewardItemInfoCount = null;
        [SerializeField]
        Image _rewardItemSprite = null;
        [SerializeField]
        Image _rewardItemBackground = null;

        [Header("Gacha Animation Panel - Item Sprites")]
        [SerializeField]
        Sprite _hardCurrencySprite = null;
        [SerializeField]
        Sprite _metaPointsSprite = null;
        [SerializeField]
        Sprite _soft2PointsSprite = null;
        /// <summary>
        /// Indexed directly by `reward.SubType` for ITEM rewards.
        /// </summary>
        [SerializeField]
        Sprite[] _itemSprite = null;
        [SerializeField]
        Sprite[] _powerUpsSprites = null;

        [Header("Gacha Backgrounds")]
        [SerializeField]
        Sprite _standardBackground = null;
        [SerializeField]
        Sprite _premiumBackground = null;

        /// <summary>
        /// `SubType` of the last hero reward shown, or -1 after an item reward. It starts at 0, so
        /// `PlayHeroAudio` before any reward would use hero 0.
        /// </summary>
        int _heroRewardIndex = 0;

        [Header("After Spin Buttons")]
        [SerializeField]
        private Color _availableBuyColor = Color.white;
        [SerializeField]
        private Color _notAvailableBuyColor = Color.red;

        #region VISUAL_ACCESSORS
        /// <summary>
        /// Read-only access so other code can hook input handlers and drive animations without
        /// reaching the serialized fields.
        /// </summary>
        public ControlInput TapToSummonControlInput { get { return _tapToSummonControlInput; } }
        public ControlInput TapToSkipControlInput { get { return _tapToSkipControlInput; } }
        public ControlInput ContinueControlInput { get { return _continueControlInput; } }
        public CocButton SummonAgainButton { get { return _summonAgainButton; } }
        public CocButton SummonMoreButton { get { return _summonMoreButton; } }
        public Animation GachaBackgroundAnimation { get { return _gachaAnimation; } }
        public Animation StoneAnimation { get { return _stoneAnim; } }
        public AnimationClip GachaInitAnimationClip { get { return _gachaInitAnimationClip; } }
        public AnimationClip GachaOpenAnimationClip { get { return _gachaOpenAnimationClip; } }
        public Animation LightningAnimation { get { return _lightningAnimation; } }
        #endregion

        #region GACHA_METHODS
        /// <summary>
        /// Set from outside. It is ANDed into the summon-again visibility in both show methods, so
        /// true keeps those buttons hidden even when the gacha can be bought again.
        /// </summary>
        public bool ShouldHideSummonAgainButtons { get; set; }

        /// <summary>
        /// Starts with the panel hidden. Nothing is filled until `ShowGachaAnimationPanel` runs.
        /// </summary>
        public void Init()
        {
            ActivateGachaAnimationPanel(false);
        }

        /// <summary>
        /// Only toggles visibility. Unlike `ShowGachaAnimationPanel`, it refreshes no content.
        /// </summary>
        public void ActivateGachaAnimationPanel(bool show)
        {
            _gachaAnimationPanelObject.SetActive(show);
        }

        /// <summary>
        /// When `show` is true, it rebuilds every panel element from the last bought gacha. When
        /// false, it only hides the panel.
        /// </summary>
        public void ShowGachaAnimationPanel(bool show, bool isMultiple)
        {
            _gachaAnimationPanelObject.SetActive(show);

            if (show)
            {
                // The panel always describes `LastBoughtGachaIndex`, so that must already point at
                // the purchased gacha.
                int index = Singleton<GachaManager>.Instance.LastBoughtGachaIndex;
                // Puts the panel back into its pre-spin layout before the content is filled.
                ResetGachaAnimationElements();

                _gachaAnimationPanelObject.GetComponent<Image>().sprite = _standardBackground;

                if (Singleton<GachaManager>.Instance.IsGachaAvailable(index))
                {
                    _currencyGameObject.SetActive(true);

                    // The stored `Currency` int is cast to the enum and also used as an index into
                    // `CurrencyIcons`, so the enum order must match that icon array.
                    GachaManager.GachaCurrency gachaCost = (GachaManager.GachaCurrency)Singleton<EconomyManager>.Instance.GetGacha(index).Currency;

                    _currencyIconSprite.sprite = Singleton<GachaManager>.Instance.CurrencyIcons[(int)gachaCost];

                    // A FREE cost has no balance to show, so the currency display is hidden even
                    // after its icon was assigned above.
                    if (gachaCost == GachaManager.GachaCurrency.FREE)
                    {
                        _currencyGameObject.SetActive(false);
                    }
                    else
                    {
                        // Maps the cost currency to the matching `UserManager` balance. A currency
                        // not listed here leaves the previous text in place.
                        if (gachaCost == GachaManager.GachaCurrency.SOFT1)
                        {
                            _currencyText.text = Singleton<UserManager>.Instance.Resource1.ToPrettyString();
                        }
                        else if (gachaCost == GachaManager.GachaCurrency.SOULS)
                        {
                            _currencyText.text = Singleton<UserManager>.Instance.PrestigePoints.ToPrettyString();
                        }
                        else if (gachaCost == GachaManager.GachaCurrency.HARD1)
                        {
                            _currencyText.text = Singleton<UserManager>.Instance.Resource3Hard.ToPrettyString();
                        }
                        else if (gachaCost == GachaManager.GachaCurrency.SOFT2)
                        {
                            _currencyText.text = Singleton<UserManager>.Instance.Resource2.ToPrettyString();
                        }
                    }

                    // The `true &&` adds nothing. Visibility here depends only on
                    // `ShouldHideSummonAgainButtons`.
                    _summonAgainButtonsObject.SetActive(true && !ShouldHideSummonAgainButtons);

                    _summonAgainCurrencyIcon.sprite = Singleton<GachaManager>.Instance.CurrencyIcons[Singleton<EconomyManager>.Instance.GetGacha(index).Currency];
                    // A price of 0 is shown with the free label instead of a number.
                    CocInt itemPrice = Singleton<GachaManager>.Instance.GetGachaPrice(index);
                    _summonAgainPrice.text = (itemPrice == 0 ? Singleton<TextsInGameData>.Instance.SHOP_GACHA_FREE_LABEL : itemPrice.ToPrettyString());

                    // For hard currency, the button follows availability alone and an unaffordable
                    // price just turns red. For example, cost 50 with balance 20 gives a red price
                    // and an ON button. For other currencies the price keeps the available color
                    // and the button turns OFF when the player can't pay.
                    if (gachaCost == GachaManager.GachaCurrency.HARD1)
                    {
                        _summonAgainPrice.color = Singleton<GachaManager>.Instance.CanBuyGacha(index) ? _availableBuyColor : _notAvailableBuyColor;
                        _summonAgainButton.SetState(Singleton<GachaManager>.Instance.IsGachaAvailable(index) ? CocButton.State.ON : CocButton.State.OFF);
                    }
                    else
                    {
                        _summonAgainPrice.color = _availableBuyColor;
                        _summonAgainButton.SetState(Singleton<GachaManager>.Instance.IsGachaAvailable(index) && Singleton<GachaManager>.Instance.CanBuyGacha(index) ? CocButton.State.ON : CocButton.State.OFF);
                    }

                    // For a `Multiple` of 10, the label reads "10 " plus the multi-pull text. The
                    // price and affordability come from the multiple variants:
                    // `GetGachaPriceMultiple` and `CanBuyGacha(index, true)`.
                    if (Singleton<EconomyManager>.Instance.GetGacha(index).Multiple > 1)
                    {
                        _summonMoreFatherObject.SetActive(true);
                        _summonMoreQuantityText.text = Singleton<EconomyManager>.Instance.GetGacha(index).Multiple.ToString() + " " + Singleton<TextsInGameData>.Instance.SHOP_PULLS_MULTI;
                        _summonMorePrice.text = Singleton<GachaManager>.Instance.GetGachaPriceMultiple(index).ToPrettyString();

                        _summonMoreCurrencyIcon.sprite = Singleton<GachaManager>.Instance.CurrencyIcons[Singleton<EconomyManager>.Instance.GetGacha(index).Currency];

                        // Follows the same hard-currency rule as the single-summon button above.
                        if (gachaCost == GachaManager.GachaCurrency.HARD1)
                        {
                            _summonMorePrice.color = Singleton<GachaManager>.Instance.CanBuyGacha(index, true) ? _availableBuyColor : _notAvailableBuyColor;
                            _summonMoreButton.SetState(Singleton<GachaManager>.Instance.IsGachaAvailable(index) ? CocButton.State.ON : CocButton.State.OFF);
                        }
                        else
                        {
                            _summonMorePrice.color = _availableBuyColor;
                            _summonMoreButton.SetState(Singleton<GachaManager>.Instance.IsGachaAvailable(index) && Singleton<GachaManager>.Instance.CanBuyGacha(index, true) ? CocButton.State.ON : CocButton.State.OFF);
                        }
                    }
                    else
                    {
                        _summonMoreFatherObject.SetActive(false);
                    }
                }
                else
                {
                    // An unavailable gacha shows neither the balance nor any summon-again option.
                    _currencyGameObject.SetActive(false);
                    _summonAgainButtonsObject.SetActive(false);
                }
                // Set in both branches. It is indexed by the gacha's `IconIndex` into
                // `StoneSprites`.
                _stoneSprite.sprite = Singleton<GachaManager>.Instance.StoneSprites[Singleton<EconomyManager>.Instance.GetGacha(index).IconIndex];
            }
        }

        /// <summary>
        /// `rewardToShowIndex` selects an entry of `LastRewards`. `remainingRewardsToShow` is the
        /// number still to be revealed after this one. Summon-again options appear only when it
        /// reaches 0 or below.
        /// </summary>
        public void StartGachaSpinAndShowReward(int rewardToShowIndex, int remainingRewardsToShow)
        {
            int index = Singleton<GachaManager>.Instance.LastBoughtGachaIndex;

            // Example with 10 rewards: remaining 3 hides the buttons and shows "3", while
            // remaining 0 on an available gacha shows buttons and balance. An unavailable gacha at
            // 0 takes the else branch and hides the buttons and the counter.
            if (Singleton<GachaManager>.Instance.IsGachaAvailable(index) && remainingRewardsToShow <= 0)
            {
                _summonAgainButtonsObject.SetActive(true && !ShouldHideSummonAgainButtons);
                _currencyGameObject.SetActive(true);
                _roundsLeftText.gameObject.SetActive(false);
            }
            else
            {
                _summonAgainButtonsObject.SetActive(false);
                _currencyGameObject.SetActive(false);

                _roundsLeftText.gameObject.SetActive(remainingRewardsToShow > 0);
                _roundsLeftText.text = "" + remainingRewardsToShow.ToString();
            }

           
            // Switches from the pre-spin layout to the reward layout.
            _tapToSummonObjects.SetActive(false);
            _afterSpinObjects.SetActive(true);

            // All three reward visuals are hidden first, so only the branch below decides which
            // one appears.
            _rewardHeroSprite.SetActive(false);
            _rewardItemSprite.gameObject.SetActive(false);
            _rewardItemBackground.gameObject.SetActive(false);

            // The index must lie within `LastRewards`.
            DocGachaReward reward = Singleton<GachaManager>.Instance.LastRewards[rewardToShowIndex];
            if (reward.Type == (int)GachaManager.GachaRewardType.HERO)
            {
                //Set Hero Reward
                _rewardHeroSprite.SetActive(true);

                _rewardInfoHero.SetActive(true);
                _rewardInfoItem.SetActive(false);

                _rewardHeroInfoName.text = Singleton<TextsInGameData>.Instance.GetHeroName(reward.SubType);
                _rewardHeroInfoRarityText.text = Singleton<TextsInGameData>.Instance.GetHeroRarity(reward.Rarity);
                _rewardHeroInfoRarityBackgroundImage.color = _heroRarityTextColor[reward.Rarity];

                // Strength and health come from the tier document at level 0 for this rarity and
                // hero.
                DocTierLevel currentHeroDoc = Singleton<EconomyManager>.Instance.GetDocTierHeroes(reward.Rarity, reward.SubType, 0);
                _rewardHeroInfoStrengthText.text = "x" + currentHeroDoc.Damage.ToString();
                _rewardHeroInfoHealthText.text = "x" + currentHeroDoc.Health.ToString();
                _rewardHeroInfoCountText.text = "x" + reward.Count.ToString();

                GameObject hero = Singleton<HeroAssetsManager>.Instance.GetHeroIdleAnimation(reward.SubType);
                // Assigning `transform.parent` keeps the world position. Resetting `localPosition`
                // afterwards places the hero exactly on the pivot.
                hero.transform.parent = _heroPivot;
                hero.transform.localPosition = Vector3.zero;
                hero.SetActive(true);

                // Stored so a later `PlayHeroAudio` call can play this hero's sound.
                _heroRewardIndex = reward.SubType;
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.GachaHarp, loop: false, vol: 1f, pan: 0f);
            }
            else
            {
                _rewardItemSprite.gameObject.SetActive(true);

                _rewardInfoHero.SetActive(false);
                _rewardInfoItem.SetActive(true);

                Singleton<AudioManager>.Instance.PlayAudio(Sounds.GachaMachine, loop: false, vol: 1f, pan: 0f);
                // -1 makes `PlayHeroAudio` do nothing until a hero reward is shown again.
                _heroRewardIndex = -1;

                if (reward.Type == (int)GachaManager.GachaRewardType.HARD_CURRENCY)
                {
                    _rewardItemInfoName.text = Singleton<TextsInGameData>.Instance.SHOP_GACHA_REWARD_HARDCURRENCY_LABEL;
                    _rewardItemInfoExplanation.text = Singleton<TextsInGameData>.Instance.SHOP_GACHA_REWARD_HARDCURRENCY_DESCRIPTION;
                    _rewardItemSprite.sprite = _hardCurrencySprite;
                    _rewardItemInfoCount.text = "x" + reward.Count;
                }
                else if (reward.Type == (int)GachaManager.GachaRewardType.ITEM)
                {
                    _rewardItemInfoName.text = Singleton<TextsInGameData>.Instance.GetShopPowerupsItemName(reward.SubType);
                    _rewardItemInfoExplanation.text = Singleton<TextsInGameData>.Instance.SHOP_GACHA_REWARD_ITEM_LABEL_DESCRIPTION;
                    _rewardItemSprite.sprite = _itemSprite[reward.SubType];
                    _rewardItemInfoCount.text = "x" + reward.Count;
                }
                else if (reward.Type == (int)GachaManager.GachaRewardType.SOFT2)
                {
					_rewardItemInfoName.text = Singleton<TextsInGameData>.Instance.SHOP_GACHA_REWARD_SOFT2_LABEL;
					_rewardItemInfoExplanation.text = Singleton<TextsInGameData>.Instance.SHOP_GACHA_REWARD_SOFT2_LABEL_DESCRIPTION;
                    _rewardItemSprite.sprite = _soft2PointsSprite;
					// `Count` is applied as a percentage of the stage reward. For example, Count
					// 50 with a stage reward of 2000 gives 50 × 2000 × 0.01 = 1000.
					_rewardItemInfoCount.text = "x" + (reward.Count * Singleton<EconomyManager>.Instance.GetRewardForStage(Singleton<UserManager>.Instance.Stage) * 0.01f).ToPrettyString();
                }
                else if (reward.Type == (int)GachaManager.GachaRewardType.INVENTORY_ITEM)
                {
                    _rewardItemInfoName.text = Singleton<TextsInGameData>.Instance.GetInventoryItemName((UserInventory.Items)reward.SubType);
                    _rewardItemInfoExplanation.text = Singleton<TextsInGameData>.Instance.GetInventoryItemDescription((UserInventory.Items)reward.SubType);

                    // The collectible's `Rarity` is cast to `ItemsAssetsManager.BackgroundColor`
                    // to pick the tint behind the item sprite.
                    DocCollectible docInfo = Singleton<EconomyManager>.Instance.GetCollectible(reward.SubType);

                    _rewardItemBackground.gameObject.SetActive(true);
                    _rewardItemBackground.color = Singleton<ItemsAssetsManager>.Instance.GetItemBackgroundColor((ItemsAssetsManager.BackgroundColor)docInfo.Rarity);
                    _rewardItemSprite.sprite = Singleton<ItemsAssetsManager>.Instance.GetItemSprite((UserInventory.Items)reward.SubType);


					_rewardItemInfoCount.text = "x" + reward.Count;
				}
            }
        }

        /// <summary>
        /// Plays the gacha sound of the hero from the last reward shown. It is silent when that
        /// reward was not a hero.
        /// </summary>
        public void PlayHeroAudio()
        {
            if (_heroRewardIndex != -1)
            {
                Singleton<AudioManager>.Instance.PlayAudio(Singleton<HeroAssetsManager>.Instance.GetHeroGachaSound(_heroRewardIndex), loop: false, vol: 1f, pan: 0f);
            }
        }
        #endregion


        #region PRIVATE_METHODS
        /// <summary>
        /// Restores the tap-to-summon state. The skip input stays hidden until other code enables
        /// it.
        /// </summary>
        void ResetGachaAnimationElements()
        {
            _tapToSummonObjects.SetActive(true);
            _afterSpinObjects.SetActive(false);
            _tapToSkipControlInput.gameObject.SetActive(false);
        }
        #endregion
    }
}
