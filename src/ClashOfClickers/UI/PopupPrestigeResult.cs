/*
 * Popup that reports a finished prestige. The souls text is filled beforehand through
 * ConfigurePanelData. Show(true) plays a menu sound and writes UserManager's prestige count. Ok
 * plays the panel-close sound, hides the popup and asks the HUD controller to close the open menu.
 * The runes button opens the shop menu, switches to the gacha section and hides the popup, with no
 * sound.
 */
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    public class PopupPrestigeResult : CocPopup
    {
        [Header("PRESTIGE RESULT POPUP")]

        [SerializeField]
        private ControlInput _okButtonControlInput = null;
        [SerializeField]
        private ControlInput _runesButtonControlInput = null;
        [SerializeField]
        private Text _soulsText = null;
        [SerializeField]
        private Text _numPrestigeText = null;


        public ControlInput OkButtonControlInput => _okButtonControlInput;
        public ControlInput RunesButtonControlInput => _runesButtonControlInput;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Detach-then-attach keeps one subscription per button after repeated enables.
                _okButtonControlInput.OnInputClickEvent -= OnOkButtonClick;
                _okButtonControlInput.OnInputClickEvent += OnOkButtonClick;
                _runesButtonControlInput.OnInputClickEvent -= OnRunesButtonClick;
                _runesButtonControlInput.OnInputClickEvent += OnRunesButtonClick;
            }
            else
            {
                _okButtonControlInput.OnInputClickEvent -= OnOkButtonClick;
                _runesButtonControlInput.OnInputClickEvent -= OnRunesButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
                // The count is read at the moment of showing, so it reflects whatever UserManager
                // holds then.
                _numPrestigeText.text = UserManager.Instance.NumPrestigeDone.ToString();
            }


            base.Show(show, animate);
        }

        /// <summary>
        /// Called by the confirmation popup when it opens, before this popup is shown. The text
        /// keeps that value until the next call, since Show does not touch it.
        /// </summary>
        public void ConfigurePanelData(CocInt souls)
        {
            _soulsText.text = souls.ToPrettyString(2);
        }

        private void OnOkButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
            // CloseOpenMenu(true) runs after the popup has been hidden.
            BuilderHUDMenuScreenController.ScreenController.CloseOpenMenu(true);

        }
        private void OnRunesButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Unlike the ok path, the shop and its gacha section are opened before the popup
            // hides, and no sound is played.
            BuilderHUDMenuScreenController.ScreenController.OpenShopMenu(false);
            BuilderShopMainScreenController.ScreenController.OpenGacha();
            Show(false);

        }
    }
}
