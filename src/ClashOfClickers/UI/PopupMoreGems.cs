/*
 * Popup whose second button sends the player to the gems section of the shop. Going to the shop
 * hides the popup without animation, opens the shop menu from the HUD controller and selects the
 * gems tab, then plays the menu sound through PlayAudioNewInstance. Close plays the panel-close
 * sound and hides the popup with the default animation.
 */
using ClashOfClickers.Managers;

using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    public class PopupMoreGems : CocPopup
    {
        [Header("MORE GEMS POPUP")]

        [SerializeField]
        private ControlInput _closeControlInput = null;
        [SerializeField]
        private ControlInput _goToShopControlInput = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing before adding prevents double subscription when controls are enabled
                // again.
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;
                _goToShopControlInput.OnInputClickEvent -= OnGoToShopButtonClick;
                _goToShopControlInput.OnInputClickEvent += OnGoToShopButtonClick;
            }
            else
            {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _goToShopControlInput.OnInputClickEvent -= OnGoToShopButtonClick;
            }
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
        private void OnGoToShopButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The popup is hidden without animation so the shop opens with it already gone. Unlike
            // the apples and potions popups, this one does not close screen 62 first.
            Show(false, false);
            BuilderHUDMenuScreenController.ScreenController.OpenShopMenu(false);
            BuilderShopMainScreenController.ScreenController.OpenGems();


            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIButtonSelectMenu);
        }
    }
}
