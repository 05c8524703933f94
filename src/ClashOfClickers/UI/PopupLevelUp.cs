/*
 * Level-up popup. When shown outside the free tutorial, it plays a menu sound, sets its text,
 * revives the player's heroes and clears UserManager's pending level-up flag. The ok button plays
 * the panel-close sound and hides the popup.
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
    public class PopupLevelUp : CocPopup
    {
        [Header("PRESTIGE RESULT POPUP")]

        [SerializeField]
        private ControlInput _okButtonControlInput = null;
        [SerializeField]
        private Text _levelUpText = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                _okButtonControlInput.OnInputClickEvent -= OnOkButtonClick;
                _okButtonControlInput.OnInputClickEvent += OnOkButtonClick;
            }
            else
            {
                _okButtonControlInput.OnInputClickEvent -= OnOkButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            // During the free tutorial none of these steps run, yet base.Show below still displays
            // the popup. In that case the heroes are not revived and PendingLevelUpPopup keeps its
            // value.
            if (show && !TutorialScreenController.RunningFreeTutorial)
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
                _levelUpText.text = "." +
                    "Esto no se deberia usar";
                HeroesManager.Instance.RevivePlayerHeroes();
                // The flag is cleared as soon as the popup is displayed, not when the player
                // dismisses it.
                UserManager.Instance.PendingLevelUpPopup = false;

            }


            base.Show(show, animate);
        }

        private void OnOkButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);

        }
    }
}
