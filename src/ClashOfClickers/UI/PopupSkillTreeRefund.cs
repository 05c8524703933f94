/*
 * Confirms a refund of all meta skills. Each time the popup is shown, the price label is filled
 * from MetaSkillManager.GetRefundPrice, so it shows the value at the moment of opening. Accept
 * asks MetaSkillManager to perform the refund: on success a confirmation sound plays, and on
 * failure the more-gems popup opens and the skill tree closes. The popup hides in both cases, and
 * its handlers are attached only while its controls are enabled.
 */
using TaldeNor.Audio;
using ClashOfClickers.Managers;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
    public class PopupSkillTreeRefund : CocPopup
    {
        [SerializeField][Header("PRESTIGE CONFIRMATION POPUP")]
        private ControlInput _cancelButtonControlInput;

        [SerializeField]
        private ControlInput _acceptButtonControlInput;

        [SerializeField]
        private Text _refundPopupPriceText;
        
        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Removing before adding keeps each handler attached once, however many times the controls
        /// are enabled.
        /// </summary>
        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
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

        /// <summary>
        /// The price text and open sound are set only when showing; hiding just calls the base, and
        /// customData is never forwarded.
        /// </summary>
        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                _refundPopupPriceText.text = MetaSkillManager.Instance.GetRefundPrice().ToString();

                AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }
            
            base.Show(show, animate);
        }
        
        private void OnCancelButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose);

            Show(false);
        }
        
        /// <summary>
        /// A false result from TryRefundAllMetaSkills opens MoreGemsPopup and closes the skill tree
        /// before this popup hides.
        /// </summary>
        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (MetaSkillManager.Instance.TryRefundAllMetaSkills())
            {
                AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
            }
            else
            {
                PopupsScreenController.MoreGemsPopup.Show();

                BuilderSkillTreeScreenController.ScreenController.CloseSkillTree();
            }
            
            Show(false);
        }
    }
}
