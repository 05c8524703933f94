/*
 * Popup that shows a hero's name and biography. Show(true) takes the hero's integer id as custom
 * data and fills both text fields from TextsInGameData before calling base.Show. The only button,
 * wired in OnControlsActivate, plays the panel-close sound and hides the popup.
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
    public class PopupHeroBio : CocPopup
    {
        [Header("HERO BIO POPUP")]

        [SerializeField]
        private ControlInput _closeControlInput = null;
        [SerializeField]
        private Text _heroNameText = null;
        [SerializeField]
        private Text _text = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {

                // Detaching before attaching keeps a single subscription when controls are enabled
                // repeatedly.
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;
            }
            else
            {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                // customData must be a boxed int. Null makes the unboxing throw a
                // NullReferenceException, and any other type throws an InvalidCastException. The
                // same id feeds both the name lookup and the bio lookup.
                _heroNameText.text = TextsInGameData.Instance.GetHeroName((int)customData);
                _text.text = TextsInGameData.Instance.GetHeroBio((int)customData);
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }


            // Only show and animate reach the base popup; the id is not passed on.
            base.Show(show, animate);
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
    }
}
