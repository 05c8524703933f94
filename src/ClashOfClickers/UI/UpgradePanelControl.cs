/*
 * Fills and shows a detail panel for one upgrade. ConfigurePanel writes the upgrade's name, level,
 * generation rate and the lock state and description of each perk. OpenPanel hooks the close
 * button and shows the dim background. It does not activate this object; ClosePanel unhooks the
 * button and hides both this object and the background.
 */
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ClashOfClickers.UI
{
    public class UpgradePanelControl : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private Text _upgradeTitleText;
        [SerializeField]
        private Image _upgradeIcon;
        [SerializeField]
        private Text _upgradeLevelText;
        [SerializeField]
        private Text _upgradeRatio;

        [SerializeField]
        private Image[] _perksIcons;
        [SerializeField]
        private GameObject[] _perksLocks;
        [SerializeField]
        private Text[] _perksDescriptions;
        [SerializeField]
        private ControlInput _closeButtonControlInput;

        [SerializeField]
        private GameObject _blackPanel;
        /// <summary>
        /// Tint for perk icons whose index is at or above the upgrade's PerksLevel.
        /// </summary>
        [SerializeField]
        private Color _lockedPerkColor;
        [SerializeField]
        private Color _unlockedPerkColor;
        #endregion

        #region Unity Methods
        void Awake()
        {
        }
        #endregion

        #region Public Methods
        public void OpenPanel()
        {
            // The handler is removed before it is added, so opening the panel repeatedly keeps a
            // single close handler.
            _closeButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
            _closeButtonControlInput.OnInputClickEvent += OnCloseButtonClick;

            _blackPanel.SetActive(true);
        }

        public void ClosePanel()
        {
            _closeButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;

            gameObject.SetActive(false);

            _blackPanel.SetActive(false);
        }

        public void ConfigurePanel(int upgradeIndex, Sprite upgradeIcon, List<Sprite> perksIcons)
        {            
            // PerksLevel counts the unlocked perks. With PerksLevel 2, perks 0 and 1 are unlocked
            // and perk 2 onward is locked.
            int currentPerkIndex = Singleton<UserManager>.Instance.UpgradeResources.DataUpgradeResourcesList[upgradeIndex].PerksLevel;

            _upgradeTitleText.text = Singleton<TextsInGameData>.Instance.GetUpgradeOrbsUpgradeName(upgradeIndex);
            _upgradeIcon.overrideSprite = upgradeIcon;
            _upgradeLevelText.text = Singleton<TextsInGameData>.Instance.UPGRADE_ORBS_LEVEL + " " + Singleton<UserManager>.Instance.UpgradeResources.DataUpgradeResourcesList[upgradeIndex].Level.ToString();
            _upgradeRatio.text = Singleton<EconomyManager>.Instance.GetUpgradeGenerationCurrentLevel(upgradeIndex, true).ToPrettyString(2) + "/s";

            // The loop length comes from _perksIcons, so perksIcons, _perksLocks and
            // _perksDescriptions must each have at least that many entries.
            for (int index = 0; index < _perksIcons.Length; ++index)
            {
                // Perks are stored in one flat list, grouped by upgrade. If NumPerksPerUpgrade
                // were 3, upgrade 2's perk 1 would be entry 7.
                DocUpgradePerk perk = Singleton<EconomyManager>.Instance.GetUpgradePerks(upgradeIndex * GlobalConstants.NumPerksPerUpgrade + index);

                _perksIcons[index].overrideSprite = perksIcons[index];
                _perksIcons[index].color = index >= currentPerkIndex ? _lockedPerkColor : _unlockedPerkColor;
                _perksLocks[index].SetActive(index >= currentPerkIndex);

                // The modifier is shown as a signed percentage. A value of -0.15 gives "-15% " and
                // 0.2 gives "+20% "; zero counts as positive and gives "+0% ".
                _perksDescriptions[index].text = GetSignFloat(perk.ModifierValue) + Mathf.Abs((perk.ModifierValue*100)).ToString() + "% ";
                _perksDescriptions[index].text += Singleton<TextsInGameData>.Instance.GetUpgradeOrsPerkDescription((int)perk.PerkType);

                // Only the two hero time modifiers name a hero, taken from the perk's SubType.
                if (perk.PerkType == EconomyManager.PerkTypes.PerkHeroLifeRecoverTimeModifier || 
                    perk.PerkType == EconomyManager.PerkTypes.PerkHeroReviveTimeModifier)
                {
                    _perksDescriptions[index].text += " " + Singleton<TextsInGameData>.Instance.GetHeroName(perk.SubType);
                }
            }
        }
        #endregion

        #region Private Methods

        void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose, false);
            ClosePanel();
        }

        string GetSignFloat(float f)
        {
            if (f < 0)
                return "-";
            return "+";
        }
        #endregion
    }
}
