/*
 * Confirmation popup for raising a hero's rarity. Show(true) stores the HeroData passed as custom
 * data and plays a menu sound before handing off to the base popup. OnControlsActivate attaches
 * the close and accept handlers when controls are enabled and detaches them when disabled. Accept
 * asks the hero info screen controller to confirm the rarity increase, has the heroes panel
 * refresh the card for the stored hero's Id, then hides the popup. Close only plays the
 * panel-close sound and hides it.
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
    public class PopupHeroAscend : CocPopup
    {
        [Header("HERO ASCEND POPUP")]

        [SerializeField]
        private ControlInput _closeControlInput = null;
        [SerializeField]
        private ControlInput _acceptControlInput = null;

        /// <summary>
        /// Set only in Show(true) and read by the accept handler. The popup must therefore be
        /// opened with a HeroData as custom data: another type makes the cast in Show throw, and
        /// null makes the accept click fail when it reads Id.
        /// </summary>
        private HeroData _heroData = null;

        public ControlInput CloseControlInput => _closeControlInput;
        public ControlInput AcceptControlInput => _acceptControlInput;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {

                // Removing before adding keeps each handler attached once, even if controls are
                // enabled twice in a row. Removing a handler that was never attached does nothing.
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

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                // The custom data is consumed here and is not forwarded to base.Show below.
                _heroData = (HeroData)customData;
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }


            base.Show(show, animate);
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The rarity change is confirmed first, so the card refresh that follows works on the
            // already updated hero.
            BuilderHeroInfoScreenController.ScreenController.ConfirmRarityUp();
            BuilderPanelHeroesScreenController.ScreenController.RefreshCardView(_heroData.Id);
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            Show(false);
        }
    }
}
