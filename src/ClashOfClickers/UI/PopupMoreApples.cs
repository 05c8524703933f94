/*
 * Popup whose second button sends the player to the items section of the shop. Going to the shop
 * hides the popup without animation, closes screen 62 through ScreenManager, opens the shop menu
 * from the HUD controller and selects the items tab, then plays the menu sound. Close plays the
 * panel-close sound and hides the popup with the default animation.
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
    public class PopupMoreApples : CocPopup
    {
        [Header("MORE APPLES POPUP")]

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
                // Detach-then-attach keeps one handler per button across repeated enables.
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
            // Passing false for animate hides the popup at once, before the shop opens, instead of
            // animating out over it.
            Show(false, false);
            ScreenManager.Instance.CloseScreen(62, null);
            BuilderHUDMenuScreenController.ScreenController.OpenShopMenu(false);
            BuilderShopMainScreenController.ScreenController.OpenItems();


            // The sound plays through PlayAudioNewInstance only after the screen changes have been
            // requested.
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIButtonSelectMenu);
        }
    }
}
