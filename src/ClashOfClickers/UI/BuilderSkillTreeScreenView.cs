/*
 * Draws the meta skill tree: three pages, of which one is shown at a time, a row of skill nodes, a
 * panel describing the highlighted skill, and a buy button. Init configures every node with its
 * index, icon, default color and a click callback that leads back to OnTreeNodeClick. It then
 * opens the experience page and highlights the first skill after power-ups. Two fields hold the
 * state: the current page and the highlighted skill index. Every highlight change runs UpdateInfo,
 * which refreshes the points text, all nodes, the skill description and the buy button in that
 * order. The buy button reads ForceBuy from the controller through its static accessor.
 */
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using ClashOfClickers.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
    public class BuilderSkillTreeScreenView : ScreenView
    {
        //const
        public const int NumMetaSkillsPages = 3;

        // Main controls
        [SerializeField] private ControlInput _closeButtonControlInput = null;
        [SerializeField] private ControlInput[] _pageSelectControlInputs = null;
        [SerializeField] private Button[] _pageSelectButtons = null;
        /// <summary>
        /// Indexed by the MetaSkillsPages value, like _pageSelectButtons; the Init loop touches
        /// indices 0 to 2, so each array needs at least three entries.
        /// </summary>
        [SerializeField] private GameObject[] _pageGameObjects = null;
        [SerializeField] private GameObject[] _notifications = null;

        public ControlInput CloseButtonControlInput => _closeButtonControlInput;
        public ControlInput[] PageSelectControlInputs => _pageSelectControlInputs;

        //Colors pages
        [Header("Page Buttons Active Colors")]
        [SerializeField] private ColorBlock _pageButtonActiveColors = default(ColorBlock);
        [Header("Page Buttons Inactive Colors")]
        [SerializeField] private ColorBlock _pageButtonInactiveColors = default(ColorBlock);

        // Nodes
        [Header("Skill Nodes")]
        [SerializeField] private MetaSkillTreeNode[] _metaSkillNodes = null;
        /// <summary>
        /// Parallel to _metaSkillNodes: node i gets icon i, so this array must be at least as long
        /// as the node array.
        /// </summary>
        [SerializeField] private Sprite[] _metaSkillIcons = null;
        [SerializeField] private Color _metaSkillSelectedColor = default(Color);
        [SerializeField] private Color _metaSkillDefaultColor = default(Color);

        // Info
        [Header("Info")]
        [SerializeField] private Text _metaPointsText = null;
        [SerializeField] private Image _selectedSkillIcon = null;
        [SerializeField] private Text _selectedSkillText = null;

        // Buy skill button
        [Header("Buy Skill Button")]
        [SerializeField] private ControlInput _buySkillControlInput = null;
        [SerializeField] private Button _buySkillButton = null;
        [SerializeField] private Text _buySkillPriceText = null;

        public ControlInput BuySkillControlInput => _buySkillControlInput;

        /* ==================================================== */
        /* PRIVATE VARS                                         */
        private MetaSkillsPages _currentSkillPage;

        /// <summary>
        /// Starts at 0 and must always be a valid node index, because OnTreeNodeClick resets the
        /// color of the old node before it stores the new index.
        /// </summary>
        private int _highlightedSkill;

        //Info
        private string[] _skillsInfoLocKeys =
        {
            "META_XP_REDUCE_COST",
            "META_XP_MATCH_CLASS",
            "META_XP_MATCH_HERO",
            "META_XP_MATCH_LEVEL",
            "META_XP_INCREASE_VIDEO_INFO",
            "META_RES_INCREASE_C1_PASSIVE_INFO",
            "META_RES_INCREASE_C1_ACTIVE_INFO",
            "META_RES_INCREASE_REWARD_INFO",
            "META_RES_INCREASE_C2_PASSIVE_INFO",
            "META_RES_BUILDER_MINIGAME_REWARD_INFO",
            "META_RES_TIME_OFFLINE_INFO",
            "META_RES_BUILDER_COMBO_MULTIPLIER_INFO",
            "META_RES_BUILDER_COMBO_TIME_MULTIPLIER_INFO",
            "META_RES_PRESTIGE_MODIFIER_INFO",
            "META_RES_INCREASE_HC_REWARD_INFO",
            "META_RES_INCREASE_VIDEO_REWARD_INFO",
            "META_COMBAT_HERO_ENERGY_TIME_INFO",
            "META_COMBAT_HERO_LIFE_TIME_INFO",
            "META_COMBAT_REWARD_POWERUP_INFO",
            "META_COMBAT_HERO_SPEED_INFO",
            "META_COMBAT_HERO_ATTACK_RADIUS_INFO",
            "META_COMBAT_ALLY_HERO_DAMAGE_BY_ENEMY_UNITS_INFO",
            "META_COMBAT_ALLY_UNITS_DAMAGE_TO_ENEMY_HERO_INFO",
            "META_COMBAT_QTE_DAMAGE_INFO"
        };

        /* ==================================================== */
        public enum MetaSkillsPages
        {
            /// <summary>
            /// The values 0, 1 and 2 are cast to int and used directly as array indices.
            /// </summary>
            PAGE_EXPERIENCE = 0,
            PAGE_RESOURCES,
            PAGE_COMBAT
        }

        public int HighlightedSkill => _highlightedSkill;


        /* ==================================================== */
        /* PUBLIC METHODS                                       */
        public void Init()
        {
            //Init nodes
            for (int i = 0; i < _metaSkillNodes.Length; i++)
            {
                // The callback hands the node's own index back to OnTreeNodeClick, so a node click
                // and HighlightSkill behave the same way.
                _metaSkillNodes[i].Configure(i, _metaSkillIcons[i], _metaSkillDefaultColor, skillIndex => OnTreeNodeClick(skillIndex));
            }

            //Init pages
            for (int i = 0; i < NumMetaSkillsPages; i++)
            {
                // All pages are turned off and painted inactive first, because
                // ChangeToMetaSkillPage only switches off the current page; without this, a page
                // left open by an earlier session could stay visible next to the experience page.
                _pageGameObjects[i].SetActive(false);
                _pageSelectButtons[i].colors = _pageButtonInactiveColors;
            }

            _selectedSkillIcon.color = _metaSkillSelectedColor;

            ChangeToMetaSkillPage(MetaSkillsPages.PAGE_EXPERIENCE);

            //Init skill tree
            _highlightedSkill = Singleton<MetaSkillManager>.Instance.GetFirstMetaSkillAfterPowerUps();
            // The index has already been stored here, so OnTreeNodeClick resets and then
            // re-selects the same node, and its UpdateInfo call fills every panel.
            OnTreeNodeClick(_highlightedSkill);
        }

        public void UpdateInfo()
        {
            UpdatePrestigePoints();
            UpdateSkillTreeNodes();
            UpdateSkillInfo();
            UpdateBuySkillButton();
        }

        public void ChangeToMetaSkillPage(MetaSkillsPages skillPage)
        {
            //Disable current
            _pageGameObjects[(int)_currentSkillPage].SetActive(false);
            // On the very first call _currentSkillPage still holds its default, PAGE_EXPERIENCE,
            // so that page is the one switched off.
            _pageSelectButtons[(int)_currentSkillPage].colors = _pageButtonInactiveColors;

            //Enable new
            _currentSkillPage = skillPage;

            _pageGameObjects[(int)_currentSkillPage].SetActive(true);
            _pageSelectButtons[(int)_currentSkillPage].colors = _pageButtonActiveColors;

            // Plays on every change, including the one Init makes.
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu, false);
        }

        public void OnTreeNodeClick(int skillIndex)
        {
            // The order matters: the previous node loses its selected color before the index
            // moves, so only one node is ever tinted as selected.
            _metaSkillNodes[_highlightedSkill].HighlightIcon(_metaSkillDefaultColor);
            _highlightedSkill = skillIndex;
            _metaSkillNodes[_highlightedSkill].HighlightIcon(_metaSkillSelectedColor);

            UpdateInfo();
        }

        /* ==================================================== */
        /* PRIVATE METHODS                                      */
        private void UpdatePrestigePoints()
        {
            _metaPointsText.text = Singleton<UserManager>.Instance.PrestigePoints.ToPrettyString(2);
        }

        private void UpdateSkillTreeNodes()
        {
            for (int i = 0; i < _metaSkillNodes.Length; i++)
            {
                _metaSkillNodes[i].UpdateInfo();
            }
        }

        private void UpdateSkillInfo()
        {
            _selectedSkillIcon.overrideSprite = _metaSkillIcons[_highlightedSkill];
            // The skill name text is used as a format string, and the percentage string fills its
            // placeholder.
            _selectedSkillText.text = string.Format(Singleton<TextsInGameData>.Instance.GetShopSkillName(_highlightedSkill), GetNextLevelMetaSkillPercentage());
        }

        private string GetNextLevelMetaSkillPercentage()
        {
            int currentSkillLevel = Singleton<UserManager>.Instance.MetaSkillState[_highlightedSkill];
            // A skill at its highest level has a state equal to Values.Length, which is past the
            // end of the array, so the last entry is shown instead. For example, with 5 values,
            // level 5 reads index 4, and level 0 reads index 0.
            if (currentSkillLevel >= Singleton<EconomyManager>.Instance.GetMetaSkills(_highlightedSkill).Values.Length)
            {
                currentSkillLevel--;
            }

            float metaSkillPercentage = Singleton<EconomyManager>.Instance.GetMetaSkills(_highlightedSkill).Values[currentSkillLevel];

            // Shows the magnitude as a percentage, so a stored value of 0.25 or -0.25 appears as
            // about 25.
            return ((CocInt)100 * Mathf.Abs(metaSkillPercentage)).ToPrettyString(2);
        }

        private void UpdateBuySkillButton()
        {
            CocInt skillPrice = Singleton<MetaSkillManager>.Instance.GetMetaSkillPriceForNextLevel(_highlightedSkill);
            // ForceBuy is checked first, so the free-points label wins over any price, including
            // the maxed-out case.
            if (BuilderSkillTreeScreenController.ScreenController.ForceBuy)
            {
                _buySkillPriceText.text = Singleton<TextsInGameData>.Instance.GetShopSkillTreeFreePoints();
                _buySkillButton.interactable = Singleton<MetaSkillManager>.Instance.CanBuyMetaSkill(_highlightedSkill);
            }
            else if (skillPrice >= new CocInt(0))
            {
                // A price of zero or more means there is a next level to buy; a negative price
                // falls through to the max label below.
                _buySkillPriceText.text = skillPrice.ToPrettyString(2);
                _buySkillButton.interactable = Singleton<MetaSkillManager>.Instance.CanBuyMetaSkill(_highlightedSkill);
            }
            else
            {
                _buySkillPriceText.text = Singleton<TextsInGameData>.Instance.GetShopSkillTreeMaxPoints();
                // A maxed skill can never be bought, so the button is disabled without asking the
                // manager.
                _buySkillButton.interactable = false;
            }
        }

        public void EnableNotifications(bool enable)
        {
            // Every notification object is switched together; there is no per-page control.
            for (int i = 0; i < _notifications.Length; i++)
            {
                _notifications[i].SetActive(enable);
            }
        }
    }
}
