/*
 * Confirmation popup for a prestige. On opening, it computes the base prestige points and pushes
 * them to the prestige result popup, so that popup's souls text is ready before it appears. Cancel
 * only plays a sound and hides the popup. Accept hides the popup, notifies GameBuilderManager of
 * the prestige, hides the prestige panel's general section and then starts the prestige animation.
 */
using System;

using ClashOfClickers.Managers;

using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    public class PopupPrestigeConfirmation : CocPopup
    {
        [Header("PRESTIGE CONFIRMATION POPUP")]

        [SerializeField]
        private ControlInput _cancelButtonControlInput = null;
        [SerializeField]
        private ControlInput _acceptButtonControlInput = null;
        [SerializeField]
        private CocInt _prestigePointsInc;


        public ControlInput CancelButtonControlInput => _cancelButtonControlInput;
        public ControlInput AcceptButtonControlInput => _acceptButtonControlInput;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Each handler is removed before it is added so it runs once per click.
                _cancelButtonControlInput.OnInputClickEvent -= OnCancelButtonClick;
                _cancelButtonControlInput.OnInputClickEvent += OnCancelButtonClick;
                _acceptButtonControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptButtonControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _cancelButtonControlInput.OnInputClickEvent -= OnCancelButtonClick;
                _acceptButtonControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                // The points are taken when the popup opens, not when accept is pressed. They go
                // to the result popup now, so its text is set even though that popup is shown
                // later by other code.
                _prestigePointsInc = PrestigeManager.Instance.GetBasePrestigePoints();
                PopupsScreenController.PrestigeResultPopup.ConfigurePanelData(_prestigePointsInc);
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }


            base.Show(show, animate);
        }

        private void OnCancelButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }

        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {   
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
            Show(false);
            // NotifyOnPrestige runs before the panel is hidden and before NotifyPrestigeStartAnim.
            // The cast on the next line requires the prestige screen controller's View to be a
            // BuilderPanelPrestigeScreenView; otherwise it throws before the animation starts.
            GameBuilderManager.Instance.NotifyOnPrestige(this, EventArgs.Empty);
            ((BuilderPanelPrestigeScreenView)BuilderPanelPrestigeScreenController.ScreenController.View).PanelGeneral.SetActive(false);
            GameBuilderManager.Instance.NotifyPrestigeStartAnim();


        }
    }
}
