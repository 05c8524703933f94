using ClashOfClickers.Managers;

using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Shown when the ship evolves with troops recruited: showing it disbands every troop and
    /// refunds the orbs at the current building cost, before the evolve changes that cost, and
    /// tells the player how many orbs came back.
    /// </summary>
    public class PopupDisband : CocPopup
    {
        [Header("DISBAND POPUP")]

        [SerializeField]
        private ControlInput _acceptControlInput = null;
        [SerializeField]
        private Text _refundText = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing before adding keeps one handler across repeated activations.
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                CocInt refund = BuilderPrefightScreenController.ScreenController.UnProduceAllUnit(false);
                GameBuilderManager.Instance.NotifyCancelBuilderAlly();
                _refundText.text = "+" + refund.ToPrettyString();
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDismiss);
            }

            base.Show(show, animate);
        }

        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
    }
}
