/*
 * Drives the starter-pack offer popup. Init fills the sale price, a higher comparison price and
 * the item quantities from the in-app and economy settings. OnControlsActivate wires the close and
 * buy buttons. Update refreshes a countdown each frame while the offer is shown and still open;
 * its end is the user's starter-pack event time plus the configured duration in minutes.
 */
using System;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;
using InAppsManager = PluginsTemplate.Managers.InAppsManager;
using UserManager = ClashOfClickers.Managers.UserManager;

namespace ClashOfClickers.UI
{
    public class PopupStarterPack : CocPopup
    {
        [Header("STARTER PACK POPUP")]
        [SerializeField] ControlInput _closeControlInput;
        [SerializeField] ControlInput _buyControlInput;

        [Header("Starter pack parameters")]
        [SerializeField] Text _starterPackCostText;
        [SerializeField] Text _starterPackCostBeforeText;
        [SerializeField] Text _starterPackTimerText;
        [SerializeField] Text _starterPackApplesText;
        [SerializeField] Text _starterPackLifePotionSText;
        [SerializeField] Text _starterPackLifePotionMText;
        [SerializeField] Text _starterPackGemsText;

        #region API

        /// <summary>
        /// Nothing in this class rewrites these texts afterwards, apart from the timer.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // The price and the currency symbol both come from the product ID looked up by the
            // starter-pack index, joined with a single space.
            _starterPackCostText.text = Singleton<InAppsManager>.Instance.GetPrice(Singleton<InAppsManager>.Instance.GetProductID(PurchasesManager.StarterPackProductIndex)) + " " + Singleton<InAppsManager>.Instance.GetProductCurrencySymbol(Singleton<InAppsManager>.Instance.GetProductID(PurchasesManager.StarterPackProductIndex));
            _starterPackCostBeforeText.text = GetCostBeforeSale();
            _starterPackApplesText.text = EconomyManager.GlobalParameters.StarterPackApples.ToString();
            _starterPackLifePotionSText.text = EconomyManager.GlobalParameters.StarterPackLifePotionSmall.ToString();
            _starterPackLifePotionMText.text = EconomyManager.GlobalParameters.StarterPackLifePotionMedium.ToString();
            _starterPackGemsText.text = EconomyManager.GlobalParameters.StarterPackGems.ToPrettyString(2);
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            // Removing before adding keeps exactly one handler per button, even if enabling is
            // signalled twice in a row.
            if (isEnable)
            {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;

                _buyControlInput.OnInputClickEvent -= OnBuyButtonClick;
                _buyControlInput.OnInputClickEvent += OnBuyButtonClick;
            }
            else
            {
                // Detaching both handlers makes clicks do nothing here while controls are
                // disabled.
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _buyControlInput.OnInputClickEvent -= OnBuyButtonClick;
            }
        }

        #endregion

        #region METHODS

        private void OnCloseButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose, false, 1f, 0f);

            Show(false, true, null);
        }

        private void OnBuyButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The popup is hidden before the purchase starts, passing false as the second flag
            // where the close path passes true.
            Show(false, false, null);

            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false, 1f, 0f);

            Singleton<PurchasesManager>.Instance.TryPurchaseStarterPack();
        }

        private void UpdateClock()
        {
            // How much time left
            TimeSpan remainingTime = Singleton<UserManager>.Instance.StarterPackNextEvent.AddMinutes(EconomyManager.GlobalParameters.StarterPackDuration) - TimeUtil.Instance.Now();
            // TotalHours is truncated to int, so counts past a day do not wrap, while Minutes and
            // Seconds stay 0–59: 26 h 5 min 3 s left shows "26:05:03".
            UpdateStarterPackClock((int)remainingTime.TotalHours, remainingTime.Minutes, remainingTime.Seconds);
        }

        private void UpdateStarterPackClock(int hours,int minutes, int seconds)
        {
            _starterPackTimerText.text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
        }

        private string GetCostBeforeSale()
        {
            float price;
            // TryParse reads with the current culture; if parsing fails, price stays 0 and the
            // text becomes "0.00" plus the symbol.
            float.TryParse(Singleton<InAppsManager>.Instance.GetPrice(Singleton<InAppsManager>.Instance.GetProductID(PurchasesManager.StarterPackProductIndex)), out price);
            // For a parsed price of 1.99 this gives 5.6914, shown as "5.69" after the two-decimal
            // format.
            price *= 2.86f;
            string costBeforeSale = string.Format("{0:f2}", price) + " " + Singleton<InAppsManager>.Instance.GetProductCurrencySymbol(Singleton<InAppsManager>.Instance.GetProductID(PurchasesManager.StarterPackProductIndex));

            return costBeforeSale;
        }

        #endregion

        #region MONO BEHAVIOUR

        private void Update()
        {
            // All four checks must hold, otherwise the timer text keeps its last value; when they
            // do, the remaining time is recomputed from the current time every frame.
            if(IsShowing && Singleton<EconomyManager>.Instance.IsStarterPackActive && EconomyManager.GlobalParameters.StarterPackEnabled && !Singleton<UserManager>.Instance.HasStarterPack)
            {
                UpdateClock();
            }
        }

        #endregion
    }
}
