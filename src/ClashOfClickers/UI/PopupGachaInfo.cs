using System.Collections.Generic;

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
    /// Lists the rewards a gacha can give, one GachaInfoPanelRewardControl per reward; the gacha
    /// index comes as customData.
    /// </summary>
    public class PopupGachaInfo : CocPopup
    {
        [Header("GACHA INFO POPUP")]

        [SerializeField]
        private ControlInput _closeControlInput = null;
        /// <summary>
        /// Copied once per reward under _rewardsParent.
        /// </summary>
        [SerializeField]
        private GachaInfoPanelRewardControl _rewardControlPrefab = null;
        [SerializeField]
        private Transform _rewardsParent = null;

        private List<GachaInfoPanelRewardControl> _rewardControls = new List<GachaInfoPanelRewardControl>();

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
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;
            }
            else
            {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
            }
        }

        /// <summary>
        /// customData must be the gacha index as a boxed int. Rows are reused between showings and
        /// new ones made only when a gacha has more rewards than any shown before.
        /// </summary>
        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                int gachaIndex = (int)customData;
                int count = EconomyManager.Instance.GetGachaRewardsCount(gachaIndex);

                while (_rewardControls.Count < count)
                {
                    GachaInfoPanelRewardControl rewardControl = Instantiate(_rewardControlPrefab);
                    rewardControl.transform.SetParent(_rewardsParent, false);
                    _rewardControls.Add(rewardControl);
                }
                for (int i = 0; i < _rewardControls.Count; i++)
                {
                    _rewardControls[i].gameObject.SetActive(i < count);
                    if (i < count)
                    {
                        _rewardControls[i].Configure(gachaIndex, i);
                    }
                }
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }

            base.Show(show, animate);
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
    }
}
