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
    /// Asks to confirm the fast forward, showing its cost, reward and target stage; accepting runs
    /// it through FastForwardManager and opens the result popup.
    /// </summary>
    public class PopupConfirmFastForward : CocPopup
    {
        [Header("CONFIRM FAST FORWARD POPUP")]

        [SerializeField]
        private ControlInput _cancelControlInput = null;
        [SerializeField]
        private ControlInput _acceptControlInput = null;
        [SerializeField]
        private Text _costText = null;
        [SerializeField]
        private Text _rewardText = null;
        [SerializeField]
        private Text _targetStageText = null;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing before adding keeps one handler per button across repeated activations.
                _cancelControlInput.OnInputClickEvent -= OnCancelButtonClick;
                _cancelControlInput.OnInputClickEvent += OnCancelButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _cancelControlInput.OnInputClickEvent -= OnCancelButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                // The quantities are computed once here, so the popup and the fast forward itself
                // use the same cost, reward and stage. Stages are shown 1-based.
                Singleton<FastForwardManager>.Instance.CacheFastForwardParameters();
                _costText.text = EconomyManager.Instance.GetFastForwardCost(true).ToPrettyString();
                _rewardText.text = EconomyManager.Instance.GetFastForwardReward().ToPrettyString();
                _targetStageText.text = (EconomyManager.Instance.GetFastForwardTargetStage() + 1).ToString();
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }

            base.Show(show, animate);
        }

        private void OnCancelButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }

        /// <summary>
        /// Without enough orbs nothing happens but the disabled sound. Otherwise the reward and
        /// stages are read before the fast forward changes the stage, for the result popup.
        /// </summary>
        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!Singleton<FastForwardManager>.Instance.CanPayFastForwardCost())
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled);
                return;
            }

            CocInt reward = EconomyManager.Instance.GetFastForwardReward();
            int currentStage = UserManager.Instance.Stage;
            int targetStage = EconomyManager.Instance.GetFastForwardTargetStage();

            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIFastForward);
            Show(false, false);
            Singleton<FastForwardManager>.Instance.DoFastForward();

            PopupsScreenController.ResultFastForwardPopup.SetData(reward, currentStage, targetStage);
            PopupsScreenController.ResultFastForwardPopup.Show(true, true);
        }
    }
}
