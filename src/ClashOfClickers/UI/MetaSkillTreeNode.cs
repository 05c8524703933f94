/*
 * Displays one meta skill as a tree node with its icon, lock and level, and reports clicks by
 * skill index. Configure stores the index and callback, wires the click once and calls UpdateInfo.
 * UpdateInfo reads the lock state and level again whenever the caller asks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TaldeNor;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using ClashOfClickers.Managers;
using System;

namespace ClashOfClickers.UI
{
    public class MetaSkillTreeNode : MonoBehaviour
    {
        [SerializeField]
        private ControlInput _controlInput;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private GameObject _lock;

        private int _skillIndex;
        private Action<int> OnClickAction;

        #region Public functions

        public void Configure(int skillIndex, Sprite icon, Color defaultIconColor, Action<int> onClickAction)
        {
            _skillIndex = skillIndex;

            _controlInput.OnInputClickEvent -= OnClick;
            _controlInput.OnInputClickEvent += OnClick;

            OnClickAction = onClickAction;

            _iconImage.sprite = icon;
            _iconImage.color = defaultIconColor;

            UpdateInfo();
        }

        public void UpdateInfo()
        {
            _lock.SetActive(!Singleton<MetaSkillManager>.Instance.IsMetaSkillAvailable(_skillIndex));
            // Shows the purchased level over the number of prices for the skill; for example,
            // state 2 with five prices gives "2/5".
            _levelText.text = Singleton<UserManager>.Instance.MetaSkillState[_skillIndex] + "/" + Singleton<EconomyManager>.Instance.GetMetaSkills(_skillIndex).Prices.Length;
        }

        public void HighlightIcon(Color color)
        {
            _iconImage.color = color;
        }
        #endregion

        #region Events
        void OnClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
            // No null check here, so Configure must be given a non-null action before the node can
            // be clicked.
            OnClickAction(_skillIndex);
        }

        #endregion
    }
}
