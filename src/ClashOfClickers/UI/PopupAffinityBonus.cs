using System.Collections.Generic;

using ClashOfClickers.Documents;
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
    /// Lists the affinity bonuses of the hero type given as customData: for each affinity, the
    /// partner hero's name and what the bonus improves (a skill, or a named power-up).
    /// </summary>
    public class PopupAffinityBonus : CocPopup
    {
        [Header("AFFINITY BONUS POPUP")]

        [SerializeField]
        private ControlInput _closeControlInput = null;
        [SerializeField]
        private Text _heroNameText = null;
        /// <summary>
        /// One row per affinity: the partner's name and the bonus. Rows beyond the hero's
        /// affinities are hidden.
        /// </summary>
        [SerializeField]
        private Text[] _affinityHeroTexts = null;
        [SerializeField]
        private Text[] _affinityBonusTexts = null;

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
        /// customData must be the hero type, boxed as its int value or as the enum.
        /// </summary>
        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                int heroType = (int)customData;
                _heroNameText.text = TextsInGameData.Instance.GetHeroName(heroType);

                List<DocHeroesAffinity> affinities = EconomyManager.Instance.GetHeroesAffinity(heroType);
                for (int i = 0; i < _affinityHeroTexts.Length && i < _affinityBonusTexts.Length; i++)
                {
                    bool used = i < affinities.Count;
                    _affinityHeroTexts[i].gameObject.SetActive(used);
                    _affinityBonusTexts[i].gameObject.SetActive(used);
                    if (used)
                    {
                        _affinityHeroTexts[i].text = TextsInGameData.Instance.GetHeroName(affinities[i].AffinityWith);
                        _affinityBonusTexts[i].text = GetBonusText(affinities[i]);
                    }
                }
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }

            base.Show(show, animate);
        }

        /// <summary>
        /// A numeric modifier id is a skill bonus; otherwise the row names the power-up it
        /// improves.
        /// </summary>
        private string GetBonusText(DocHeroesAffinity affinity)
        {
            if (affinity.ModifierId >= 0)
            {
                return TextsInGameData.Instance.GetHeroAffinitySkill();
            }
            return TextsInGameData.Instance.GetHeroAffinityPowerUp(Singleton<MetaSkillManager>.Instance.GetIndexPowerUpByName(affinity.PowerUpName));
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }
    }
}
