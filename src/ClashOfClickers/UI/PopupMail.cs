/*
 * Two-button feedback prompt backed by RateManager. Cancel hides the popup and then calls
 * CloseFeedbackPanel; accept hides it and then calls Feedback. Both buttons play the same
 * panel-close sound. The class has no Show override and reads no custom data.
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
    public class PopupMail : CocPopup
    {
        [Header("HERO ASCEND POPUP")]

        [SerializeField]
        private ControlInput _cancelControlInput = null;
        [SerializeField]
        private ControlInput _acceptControlInput = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Each handler is removed before it is added, so repeated activation leaves
                // exactly one subscription per button.
                _cancelControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _cancelControlInput.OnInputClickEvent += OnCloseButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _cancelControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            // The popup is hidden first, so whatever RateManager does next happens with this popup
            // already closing.
            Show(false);
            RateManager.Instance.CloseFeedbackPanel();
        }
        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
            RateManager.Instance.Feedback();
        }
    }
}
