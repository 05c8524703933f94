/*
 * Drives one row of the item shop, showing an item's pack size, price, owned count and an optional
 * time-limited deal. ConfigShopItems must run first: it stores the DocShopItems, hooks the buy
 * buttons and the manager events, and fills every text. While the item's deal is active, Update
 * redraws the countdown each frame. A click on either pay button goes through TryPurchaseItem,
 * which either hands the purchase to HeroesManager or opens the MoreGemsPopup. HeroesManager's buy
 * events then refresh the owned total.
 */
using System;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using UnityEngine;
using TaldeNor.Audio;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.Event;

namespace ClashOfClickers.UI
{
    public class ShopItemsRowControl : MonoBehaviour
    {
        [Header("Boton Pay")]
        [SerializeField]
        private CocButton _payButton;
        [SerializeField]
        private CocButton _payDealButton;

        [Header("Contenido")]
        [SerializeField]
        private Text _numberItemsUnits;
        [SerializeField]
        private Text _priceItemsUnits;
        [SerializeField]
        private Text _nameItems;
        [SerializeField]
        private Text _descriptionItems;
        [SerializeField]
        private Text _totalAmount;
        [SerializeField]
        private Image _itemSprite;
        /// <summary>
        /// Price texts use this colour when their price is at most Resource3Hard, and
        /// _notAvailableBuyColor when it is higher.
        /// </summary>
        [SerializeField]
        private Color _availableBuyColor = Color.white;
        [SerializeField]
        private Color _notAvailableBuyColor = Color.red;
        [SerializeField]
        private GameObject _alertIcon;

        /// <summary>
        /// This group is the deal panel. UnlockDeal shows or hides it as a whole, and it has its
        /// own quantity, price, timer and pay button.
        /// </summary>
        [Header("Offer Deal")]
        [SerializeField]
        private GameObject _dealRoot;
        [SerializeField]
        private Text _dealNumberItemsUnits;
        [SerializeField]
        private Text _dealPriceItemsUnits;
        [SerializeField]
        private Text _dealTimer;

        [Header("Sprites y colores")]
        [SerializeField]
        private Sprite[] _spriteItems;

        /// <summary>
        /// Set only by ConfigShopItems. Update, the callbacks, Refresh and RefreshStaticInfo all
        /// read it, so they depend on ConfigShopItems having run first.
        /// </summary>
        private DocShopItems _docShopItems;

        public void ConfigShopItems(DocShopItems docShopItems)
        {
            // Each event is unsubscribed before it is subscribed. Calling ConfigShopItems again
            // therefore leaves exactly one handler, so one click cannot buy twice.
            _payButton.ControlInput.OnInputClickEvent -= OnPayButtonClick;
            _payButton.ControlInput.OnInputClickEvent += OnPayButtonClick;

            _payDealButton.ControlInput.OnInputClickEvent -= OnPayDealButtonClick;
            _payDealButton.ControlInput.OnInputClickEvent += OnPayDealButtonClick;

            // All three buy events recompute this row's own owned total, so every row refreshes
            // after any of these purchases.
            Singleton<HeroesManager>.Instance.OnBuyLifePotionS -= OnBuyLifePotionSHandler;
            Singleton<HeroesManager>.Instance.OnBuyLifePotionS += OnBuyLifePotionSHandler;

            Singleton<HeroesManager>.Instance.OnBuyLifePotionM -= OnBuyLifePotionMHandler;
            Singleton<HeroesManager>.Instance.OnBuyLifePotionM += OnBuyLifePotionMHandler;

            Singleton<HeroesManager>.Instance.OnBuyIdunApple -= OnBuyIdunAppleHandler;
            Singleton<HeroesManager>.Instance.OnBuyIdunApple += OnBuyIdunAppleHandler;

            _docShopItems = docShopItems;
            _numberItemsUnits.text = "x" + docShopItems.Quantity.ToString();
            _dealNumberItemsUnits.text = "x" + docShopItems.DealQuantity.ToString();
            _priceItemsUnits.text = docShopItems.Price.ToPrettyString(2);
            // For example, a Price of 50 against a Resource3Hard of 40 shows the price in
            // _notAvailableBuyColor, and a Price of 40 shows it in _availableBuyColor.
            _priceItemsUnits.color = docShopItems.Price > Singleton<UserManager>.Instance.Resource3Hard ? _notAvailableBuyColor : _availableBuyColor;
            _dealPriceItemsUnits.text = docShopItems.DealPrice.ToPrettyString(2);
            _dealPriceItemsUnits.color = docShopItems.DealPrice > Singleton<UserManager>.Instance.Resource3Hard ? _notAvailableBuyColor : _availableBuyColor;
            // The item Id is used directly as the index, so _spriteItems needs an entry for every
            // Id a row can show.
            _itemSprite.sprite = _spriteItems[(int)docShopItems.Id];
            _totalAmount.text = GetItemAmount(docShopItems).ToString();
            Singleton<EventManager>.Instance.OnItemDealEventChange -= OnItemDealEventChangeHandler;
            Singleton<EventManager>.Instance.OnItemDealEventChange += OnItemDealEventChangeHandler;

            // Sets the deal panel's starting visibility from EventManager's per-Id flag.
            // OnItemDealEventChangeHandler keeps it in step afterwards.
            UnlockDeal(Singleton<EventManager>.Instance.IsItemDealActive[_docShopItems.Id]);

            // This runs after _docShopItems is assigned because RefreshStaticInfo reads that
            // field.
            RefreshStaticInfo();
        }

        public void RefreshStaticInfo()
        {
            _nameItems.text = Singleton<TextsInGameData>.Instance.GetShopPowerupsItemName(_docShopItems.Id);
            _descriptionItems.text = Singleton<TextsInGameData>.Instance.GetShopPowerupsItemDescription(_docShopItems.Id);
        }

        public void Refresh()
        {
            RefreshStaticInfo();
            UpdateShopPrice(_docShopItems);
        }

        /// <summary>
        /// The owned total comes from the stored _docShopItems, while both price colours come from
        /// the argument passed in.
        /// </summary>
        public void UpdateShopPrice(DocShopItems docShopItems)
        {
            _totalAmount.text = GetItemAmount(_docShopItems).ToString();
            _priceItemsUnits.color = docShopItems.Price > Singleton<UserManager>.Instance.Resource3Hard ? _notAvailableBuyColor : _availableBuyColor;
            _dealPriceItemsUnits.color = docShopItems.DealPrice > Singleton<UserManager>.Instance.Resource3Hard ? _notAvailableBuyColor : _availableBuyColor;
        }

        /// <summary>
        /// Unlike RefreshStaticInfo, this takes its Id from the argument and does not touch the
        /// stored document.
        /// </summary>
        public void UpdateTexts(DocShopItems docShopItems)
        {
            _nameItems.text = Singleton<TextsInGameData>.Instance.GetShopPowerupsItemName(docShopItems.Id);
            _descriptionItems.text = Singleton<TextsInGameData>.Instance.GetShopPowerupsItemDescription(docShopItems.Id);
        }

        public void EnableNotification(bool enabled)
        {
            _alertIcon.SetActive(enabled);
        }

        #region Unity Methods
        void Update()
        {
            // The countdown is only recalculated while the deal flag for this Id is set, so the
            // timer text stays frozen when no deal is running.
            if (Singleton<EventManager>.Instance.IsItemDealActive[_docShopItems.Id])
            {
                UpdateTimersDeal();
            }
        }
        #endregion

        #region Callbacks
        void OnPayButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The normal pack buys Quantity units for Price.
            TryPurchaseItem(_docShopItems.Id, _docShopItems.Quantity, _docShopItems.Price);
        }

        void OnPayDealButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The deal buys DealQuantity units for DealPrice through the same affordability check.
            TryPurchaseItem(_docShopItems.Id, _docShopItems.DealQuantity, _docShopItems.DealPrice);
        }

        void OnBuyLifePotionSHandler(object sender, EventArgs e)
        {
            _totalAmount.text = GetItemAmount(_docShopItems).ToString();
        }

        void OnBuyLifePotionMHandler(object sender, EventArgs e)
        {
            _totalAmount.text = GetItemAmount(_docShopItems).ToString();
        }

        void OnBuyIdunAppleHandler(object sender, EventArgs e)
        {
            _totalAmount.text = GetItemAmount(_docShopItems).ToString();
        }

        void OnItemDealEventChangeHandler(object sender, ItemDealEventArgs e)
        {
            UnlockDeal(Singleton<EventManager>.Instance.IsItemDealActive[_docShopItems.Id]);
        }
        #endregion

        void UnlockDeal(bool unlock)
        {
            _dealRoot.SetActive(unlock);
        }

        void UpdateTimersDeal()
        {
            // The end time is the stored next-event time plus DealDurationTime minutes, and the
            // current time is subtracted from it. For example, if it ends at 18:30 and it is now
            // 16:20:15, the remaining span is 2h 9m 45s.
            var dealEndDateTime = Singleton<UserManager>.Instance.ItemsExtraItemsNextEvent[_docShopItems.Id].AddMinutes(EconomyManager.Instance.GetShopItems(_docShopItems.Id).DealDurationTime) - TimeUtil.Instance.Now();
            // The hours field uses TotalHours, so a span over a day keeps counting up rather than
            // wrapping. For example, 26h 5m 9s shows as "26:05:09".
            _dealTimer.text = ((int)dealEndDateTime.TotalHours).ToString("00") + ":" + dealEndDateTime.Minutes.ToString("00") + ":" + dealEndDateTime.Seconds.ToString("00");
        }

        private int GetItemAmount(DocShopItems docShopItems)
        {
            // Id 0 maps to IdunApples, 1 to LifePotionS and 2 to LifePotionM. Any other Id returns
            // 0.
            if (docShopItems.Id >= 0)
            {
                switch (docShopItems.Id)
                {
                    case 0:
                        return Singleton<UserManager>.Instance.IdunApples;
                    case 1:
                        return Singleton<UserManager>.Instance.LifePotionS;
                    case 2:
                        return Singleton<UserManager>.Instance.LifePotionM;
                }
            }
            return 0;
        }

        private void TryPurchaseItem(int itemId, int itemQuantity, CocInt itemPrice)
        {
            // A price equal to Resource3Hard still buys, for example 50 against 50. Only a higher
            // price opens the popup.
            if (itemPrice <= Singleton<UserManager>.Instance.Resource3Hard)
                PurchaseItem(itemId, itemQuantity, itemPrice);
            else
                PopupsScreenController.MoreGemsPopup.Show(true, true, null);
        }

        private void PurchaseItem(int itemId, int itemQuantity, CocInt itemPrice)
        {
            // Ids use the same 0–2 mapping as GetItemAmount.
            if (itemId >= 0)
            {
                switch (itemId)
                {
                    case 0:
                        Singleton<HeroesManager>.Instance.BuyIdunApple(itemQuantity, itemPrice);
                        break;
                    case 1:
                        Singleton<HeroesManager>.Instance.BuyLifePotionSmall(itemQuantity, itemPrice);
                        break;
                    case 2:
                        Singleton<HeroesManager>.Instance.BuyLifePotionMedium(itemQuantity, itemPrice);
                        break;
                }
                // The purchase sound plays for any non-negative Id, even one that matches no case.
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);
            }
        }
    }
}
