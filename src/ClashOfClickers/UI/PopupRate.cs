/*
 * Two-button rating prompt backed by RateManager. Cancel hides the popup and then calls
 * CloseRatingPanel; accept hides it and then calls Rate. Both buttons play the panel-close sound.
 * There is no Show override, so custom data is ignored.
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
    public class PopupRate : CocPopup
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
                // Removing before adding keeps exactly one handler per button when controls are
                // enabled more than once.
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
            Show(false);
            // The popup is hidden before RateManager is notified, in the same order the accept
            // handler uses.
            RateManager.Instance.CloseRatingPanel();
        }
        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
            RateManager.Instance.Rate();
        }
    }
}
