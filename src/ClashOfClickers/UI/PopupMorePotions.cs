/*
 * Popup whose second button sends the player to the items section of the shop. It follows the same
 * steps as the apples popup: hide without animation, close screen 62 through ScreenManager, open
 * the shop menu from the HUD controller, select the items tab, then play the menu sound. Close
 * plays the panel-close sound and hides the popup normally.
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
    public class PopupMorePotions : CocPopup
    {
        [Header("MORE POTIONS POPUP")]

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
                // Detaching before attaching keeps exactly one handler per button.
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
            // The popup is hidden instantly so the screen changes below are not covered by its
            // closing animation.
            Show(false, false);
            ScreenManager.Instance.CloseScreen(62, null);
            BuilderHUDMenuScreenController.ScreenController.OpenShopMenu(false);
            BuilderShopMainScreenController.ScreenController.OpenItems();


            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIButtonSelectMenu);
        }
    }
}
