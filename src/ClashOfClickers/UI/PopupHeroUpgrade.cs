/*
 * Confirmation popup for a hero merge. It holds no hero data and does not override Show, so it
 * ignores any custom data it is opened with. Accept plays a menu sound, tells the hero info screen
 * controller to confirm the merge and hides the popup. Close only plays the panel-close sound and
 * hides it.
 */
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;

using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    public class PopupHeroUpgrade : CocPopup
    {
        [Header("HERO UPGRADE POPUP")]

        [SerializeField]
        private ControlInput _closeControlInput = null;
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

                // Unsubscribing first stops a handler from running twice per click after repeated
                // activation.
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {


            // The merge itself is left entirely to the screen controller; this handler only
            // confirms and closes. Because the sound plays before ConfirmMerge, it is heard
            // whatever that call does.
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            BuilderHeroInfoScreenController.ScreenController.ConfirmMerge();
            Show(false);
        }
    }
}
