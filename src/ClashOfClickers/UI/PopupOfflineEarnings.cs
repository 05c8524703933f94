/*
 * Offline earnings popup. Show(true) displays the offline C1 amount reported by
 * GameBuilderManager. The accept button calls CloseAndGiveOfflineEarnings, which plays a level-up
 * sound, grants the earnings, saves player data and hides the popup.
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
    public class PopupOfflineEarnings : CocPopup
    {
        [Header("OFFLINE EARNINGS POPUP")]

        [SerializeField]
        private ControlInput _acceptButtonControlInput = null;
        [SerializeField]
        private Text _resourceC1Text = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Unsubscribe-then-subscribe keeps a single accept handler across repeated
                // activation.
                _acceptButtonControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptButtonControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _acceptButtonControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                // The amount is read each time the popup opens and formatted with
                // ToPrettyString(2). The grant later calls GenerateOfflineEarnings separately and
                // does not read this text.
                _resourceC1Text.text = GameBuilderManager.Instance.GetOfflineC1Earnings().ToPrettyString(2);
            }

            base.Show(show, animate);
        }

        /// <summary>
        /// Public so other code can grant the earnings and close the popup without a button click.
        /// Saving straight after GenerateOfflineEarnings writes the new resources before the popup
        /// hides.
        /// </summary>
        public void CloseAndGiveOfflineEarnings()
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIShipLevelUp);
            GameBuilderManager.Instance.GenerateOfflineEarnings();
            UserManager.Instance.SavePlayerData(false);

            Show(false);
        }

        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {   
            CloseAndGiveOfflineEarnings();
        }
    }
}
