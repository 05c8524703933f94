/*
 * Each button hides this popup and then opens one follow-up popup from PopupsScreenController,
 * playing its own sound. The click handlers are bound only while OnControlsActivate(true) is in
 * effect, so the buttons do nothing while controls are inactive.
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
    /// <summary>
    /// First question of the rate prompt that RateManager opens: enjoying the game leads to the
    /// rating popup, not enjoying it to the feedback (mail) popup; those two answer RateManager.
    /// </summary>
    public class PopupEnjoying : CocPopup
    {
        [Header("ENJOYING POPUP")]

        [SerializeField]
        private ControlInput _noControlInput = null;
        [SerializeField]
        private ControlInput _yesControlInput = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing before adding leaves exactly one handler per button, however many times
                // the controls are activated.
                _noControlInput.OnInputClickEvent -= OnNoButtonClick;
                _noControlInput.OnInputClickEvent += OnNoButtonClick;
                _yesControlInput.OnInputClickEvent -= OnYesButtonClick;
                _yesControlInput.OnInputClickEvent += OnYesButtonClick;
            }
            else
            {
                _noControlInput.OnInputClickEvent -= OnNoButtonClick;
                _yesControlInput.OnInputClickEvent -= OnYesButtonClick;
            }
        }

        /// <summary>
        /// "No" plays the panel-close sound, hides this popup first and then opens the mail popup.
        /// </summary>
        private void OnNoButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
            PopupsScreenController.MailPopup.Show(true);
        }

        /// <summary>
        /// "Yes" plays the menu-select sound and hands over to the rating popup in the same
        /// hide-then-show order.
        /// </summary>
        private void OnYesButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            Show(false);
            PopupsScreenController.RatePopup.Show(true);
        }
    }
}
