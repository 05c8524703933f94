/*
 * Drives the builder pre-fight screen, where the player reviews their army before a battle. Init
 * fills the labels for unit level, unit amount, strength and difficulty, the button states, the
 * building locks and the item buttons, using data from UserManager, GameBuilderManager and
 * HeroesManager. Read-only properties expose the inputs, texts and anchors so a controller can
 * subscribe to clicks and refresh values. SetupDeckCards fills the three hero deck cards, and a
 * click on a card opens the hero info screen for that card's hero. UpdateUseItem sets up a revive
 * or heal button for each deck slot, tagged with the slot and the action.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.UI;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using TaldeNor.Audio;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// The view holds scene references and display logic only, and the values it shows come from
    /// the manager singletons each time it is refreshed.
    /// </summary>
    public class BuilderPrefightScreenView : ScreenView
    {
        //sets
        [SerializeField]
        private ControlInput _battleControlInput = null;
        /// <summary>
        /// ActivateBattleButton toggles the interactable flag on this Button, while the
        /// ControlInput above it is what a controller listens to.
        /// </summary>
        [SerializeField]
        private Button _battleButton = null;
        [SerializeField]
        private ControlInput _disbandAllControlInput = null;
        /// <summary>
        /// ActivateDisbandAllButton toggles this Button, so disbanding is blocked while the player
        /// has no units.
        /// </summary>
        [SerializeField]
        private Button _disbandAllButton = null;
        /// <summary>
        /// The three remove-unit inputs map to unit types A, B and C, in the same order as the
        /// amount texts and refund spawn transforms.
        /// </summary>
        [SerializeField]
        private ControlInput _removeUnitAButton = null;
        [SerializeField]
        private ControlInput _removeUnitBButton = null;
        [SerializeField]
        private ControlInput _removeUnitCButton = null;

        [SerializeField]
        private Text _unitALevel = null;
        [SerializeField]
        private Text _unitBLevel = null;
        [SerializeField]
        private Text _unitCLevel = null;
        [SerializeField]
        private Text _unitAAmount = null;
        [SerializeField]
        private Text _unitBAmount = null;
        [SerializeField]
        private Text _unitCAmount = null;
        /// <summary>
        /// The player and enemy strength texts are filled by whoever reads the CurrentStrength and
        /// EnemyStrength properties, not by Init.
        /// </summary>
        [SerializeField]
        private Text _currentStrength = null;
        [SerializeField]
        private Text _enemyStrength = null;

        [SerializeField]
        private Text _difficultyText = null;
        [SerializeField]
        private Text _nameScreen = null;

        [SerializeField]
        private Text _youText = null;
        [SerializeField]
        private Text _opponentText = null;
        [SerializeField]
        private Text _buttonFightText = null;
        [SerializeField]
        private Text _buttonDisbandText = null;

        [SerializeField]
        private GameObject _balanceBar = null;
        [SerializeField]
        private GameObject _balanceSignal = null;

        /// <summary>
        /// The refund spawn transforms are exposed for a caller to use as per-unit screen
        /// positions, one for each of A, B and C.
        /// </summary>
        [SerializeField]
        private RectTransform _unitARefundSpawnTransform = null;
        [SerializeField]
        private RectTransform _unitBRefundSpawnTransform = null;
        [SerializeField]
        private RectTransform _unitCRefundSpawnTransform = null;

        /// <summary>
        /// Init passes these anchors, together with the balance signal's RectTransform, to
        /// GameBuilderManager.SetBalanceSignal, which places the signal.
        /// </summary>
        [SerializeField]
        private RectTransform[] _signalBalanceAnchors = null;

        //progress
        [Header("Progress")]
        [SerializeField]
        private Text _progressLevel1 = null;
        [SerializeField]
        private Text _progressLevel2 = null;
        [SerializeField]
        private Text _progressLevel3 = null;

        //locks
        [Header("Lock")]
        [SerializeField]
        private GameObject _lockGameObject1 = null;
        [SerializeField]
        private GameObject _lockGameObject2 = null;
        [SerializeField]
        private GameObject _lockGameObject3 = null;

        //deck
        [Header("Deck")]
        [SerializeField]
        private GameObject _deckCardGameObject1 = null;
        [SerializeField]
        private GameObject _deckCardGameObject2 = null;
        [SerializeField]
        private GameObject _deckCardGameObject3 = null;

        [SerializeField]
        private HeroCardControl _deckCardControl1 = null;
        [SerializeField]
        private HeroCardControl _deckCardControl2 = null;
        [SerializeField]
        private HeroCardControl _deckCardControl3 = null;

        [SerializeField]
        private ControlInput _deckModifyControlInput = null;

        /// <summary>
        /// UpdateUseItem indexes this array and _giveItemText by deck slot 0 to 2, so both need at
        /// least three entries in slot order.
        /// </summary>
        [SerializeField]
        private ControlInput[] _giveItemControlInput = null;

        [SerializeField]
        private Text[] _giveItemText = null;

        //powerups
        [Header("Powerups")]
        [SerializeField]
        private Text _powerup1TimeText = null;
        [SerializeField]
        private Text _powerup2TimeText = null;
        [SerializeField]
        private Text _powerup3TimeText = null;

        [SerializeField]
        private Text _powerup1UnitsText = null;
        [SerializeField]
        private Text _powerup2UnitsText = null;
        [SerializeField]
        private Text _powerup3UnitsText = null;

        [Header("Black Background")]
        [SerializeField]
        private Graphic _backgroundGraphic = null;

        [Header("Heroes Warning Panel")]
        [SerializeField]
        private Graphic _hwpGraphic = null;
        [SerializeField]
        private ControlInput _hwpCloseControlInput = null;
        [SerializeField]
        private Text _hwpApplesText = null;
        [SerializeField]
        private Text _hwpMeadText = null;
        [SerializeField]
        private GameObject[] _hwpCardGameObjects = null;
        [SerializeField]
        private HeroCardControl[] _hwpCardControls = null;
        [SerializeField]
        private ControlInput[] _hwpGiveItemControlInput = null;
        [SerializeField]
        private Image[] _hwpGiveItemIconImages = null;
        [SerializeField]
        private Sprite _appleIconSprite = null;
        [SerializeField]
        private Sprite _meadIconSprite = null;
        [SerializeField]
        private ControlInput _hwpModifyDeckControlInput = null;
        [SerializeField]
        private ControlInput _hwpFightControlInput = null;

        /// <summary>
        /// Values 0 to 2 tag a revive for deck slots 0 to 2, and values 3 to 5 tag a heal for the
        /// same slots. UpdateUseItem casts i or 3+i to get them, so slot 1 needing a heal gets
        /// LIFE_POTION_1 (value 4). The order of the members must stay as it is.
        /// </summary>
        public enum HWPItemButtonTag {APPLE_0, APPLE_1, APPLE_2, LIFE_POTION_0, LIFE_POTION_1, LIFE_POTION_2}
        private bool _isHeroesWarningPanelOpen = false;

        //------------------------------
        #region Sets and Gets
        public ControlInput BattleControlInput
        {
            get { return _battleControlInput; }
        }

        public ControlInput DisbandAllControlInput
        {
            get { return _disbandAllControlInput; }
        }

        public ControlInput RemoveUnitAButton
        {
            get { return _removeUnitAButton; }
        }

        public ControlInput RemoveUnitBButton
        {
            get { return _removeUnitBButton; }
        }

        public ControlInput RemoveUnitCButton
        {
            get { return _removeUnitCButton; }
        }

        public Text UnitAAmount
        {
            get { return _unitAAmount; }
        }

        public Text UnitBAmount
        {
            get { return _unitBAmount; }
        }

        public Text UnitCAmount
        {
            get { return _unitCAmount; }
        }

        public Text CurrentStrength
        {
            get { return _currentStrength; }
        }

        public Text EnemyStrength
        {
            get { return _enemyStrength; }
        }

        public Text DifficultyText
        {
            get { return _difficultyText; }
        }

        public GameObject BalanceBar
        {
            get { return _balanceBar; }
        }

        public GameObject BalanceSignal
        {
            get { return _balanceSignal; }
        }

        public RectTransform[] SignalBalanceAnchors
        {
            get { return _signalBalanceAnchors; }
        }

        public RectTransform UnitARefundSpawnTransform
        {
            get { return _unitARefundSpawnTransform; }
        }

        public RectTransform UnitBRefundSpawnTransform
        {
            get { return _unitBRefundSpawnTransform; }
        }

        public RectTransform UnitCRefundSpawnTransform
        {
            get { return _unitCRefundSpawnTransform; }
        }

        public ControlInput DeckModifyControlInput
        {
            get { return _deckModifyControlInput; }
        }

        public Text Powerup1TimeText
        {
            get { return _powerup1TimeText; }
        }

        public Text Powerup2TimeText
        {
            get { return _powerup2TimeText; }
        }

        public Text Powerup3TimeText
        {
            get { return _powerup3TimeText; }
        }

        public Text Powerup1UnitsText
        {
            get { return _powerup1UnitsText; }
        }

        public Text Powerup2UnitsText
        {
            get { return _powerup2UnitsText; }
        }

        public Text Powerup3UnitsText
        {
            get { return _powerup3UnitsText; }
        }

        public ControlInput HwpCloseControlInput
        {
            get { return _hwpCloseControlInput; }
        }

        public ControlInput[] HwpGiveItemControlInput
        {
            get { return _hwpGiveItemControlInput; }
        }

        public ControlInput[] GiveItemControlInput
        {
            get { return _giveItemControlInput; }
        }

        public ControlInput HwpModifyDeckControlInput
        {
            get { return _hwpModifyDeckControlInput; }
        }

        public ControlInput HwpFightControlInput
        {
            get { return _hwpFightControlInput; }
        }
        #endregion

        /// <summary>
        /// Init must run before the screen is shown, because it sets every static label and button
        /// state. It ends with UpdateUseItem so the item buttons match the current hero state.
        /// </summary>
        public void Init()
        {
            // All three unit labels show the ship's CurrentLevel plus one, so a ship at level 0
            // displays the level text followed by "1".
            _unitALevel.text = TextsInGameData.Instance.PREFIGHT_LEVEL + " " + (UserManager.Instance.Ship.CurrentLevel + 1).ToString();
            _unitBLevel.text = TextsInGameData.Instance.PREFIGHT_LEVEL + " " + (UserManager.Instance.Ship.CurrentLevel + 1).ToString();
            _unitCLevel.text = TextsInGameData.Instance.PREFIGHT_LEVEL + " " + (UserManager.Instance.Ship.CurrentLevel + 1).ToString();

            _unitAAmount.text = UserManager.Instance.UnitAAmount.ToString();
            _unitBAmount.text = UserManager.Instance.UnitBAmount.ToString();
            _unitCAmount.text = UserManager.Instance.UnitCAmount.ToString();

            GameBuilderManager.Instance.SetBalanceSignal(_signalBalanceAnchors, _balanceSignal.GetComponent<RectTransform>());

            GameBuilderManager.Instance.SetBalanceText(_difficultyText, true);

            // The battle button is only interactable when GameBuilderManager reports that a fight
            // is possible.
            ActivateBattleButton(GameBuilderManager.Instance.CanGoToFight());

            ActivateDisbandAllButton(UserManager.Instance.HasUnits());

            _nameScreen.text = TextsInGameData.Instance.MENU_TITLE_PREFIGHT;

            _youText.text = TextsInGameData.Instance.PLAYER_STRENGTH;
            _opponentText.text = TextsInGameData.Instance.ENEMY_STRENGTH;
            _buttonFightText.text = TextsInGameData.Instance.BATTLE_BUTTON_FIGHT;
            _buttonDisbandText.text = TextsInGameData.Instance.DISBAND_BUTTON_BATTLE;

            // AllowBuildings is inverted, so a lock appears over each building slot that is not
            // yet allowed, with indices 0 to 2 for slots 1 to 3.
            SetupLocks(!UserManager.Instance.AllowBuildings[0], !UserManager.Instance.AllowBuildings[1], !UserManager.Instance.AllowBuildings[2]);

            ShowHeroesWarningPanel(false, false);

            UpdateUseItem();
        }

        #region Buttons
        public void ActivateBattleButton(bool activate)
        {
            _battleButton.interactable = activate;
        }

        public void ActivateDisbandAllButton(bool activate)
        {
            _disbandAllButton.interactable = activate;
        }
        #endregion

        #region Progress
        /// <summary>
        /// The stage is incremented before display, and the three labels show it together with its
        /// neighbours. An input of 0 shows "0", "1", "2". The first label is left empty only when
        /// the incremented value is 0 or less, so an input of -1 shows "", "0", "1".
        /// </summary>
        public void UpdateProgress(int currentStage)
        {
            currentStage++;

            _progressLevel1.text = (currentStage > 0) ? (currentStage - 1).ToString() : string.Empty;
            _progressLevel2.text = currentStage.ToString();
            _progressLevel3.text = (currentStage + 1).ToString();
        }
        #endregion

        #region Buildings and Lock
        public void SetupLocks(bool lock1, bool lock2, bool lock3)
        {
            _lockGameObject1.SetActive(lock1);
            _lockGameObject2.SetActive(lock2);
            _lockGameObject3.SetActive(lock3);
        }
        #endregion

        #region Deck
        /// <summary>
        /// A negative hero id in a deck slot means the slot is empty, and its card is hidden
        /// without touching its click subscription.
        /// </summary>
        public void SetupDeckCards()
        {
            if(UserManager.Instance.IdsDeckPlayerHeroes[0] >= 0)
            {
                _deckCardGameObject1.SetActive(true);
                _deckCardControl1.ShowLifeBar = true;
                _deckCardControl1.ChangeHeroConfiguration(UserManager.Instance.IdsDeckPlayerHeroes[0]);
                // Removing the handler before adding it keeps one subscription per card even when
                // SetupDeckCards runs many times, so one click opens the hero info screen only
                // once.
                _deckCardControl1.CardControlInput.OnInputClickEvent -= OnHeroCard0Click;
                _deckCardControl1.CardControlInput.OnInputClickEvent += OnHeroCard0Click;
            }
            else
            {
                _deckCardGameObject1.SetActive(false);
            }

            if (UserManager.Instance.IdsDeckPlayerHeroes[1] >= 0)
            {
                _deckCardGameObject2.SetActive(true);
                _deckCardControl2.ShowLifeBar = true;
                _deckCardControl2.ChangeHeroConfiguration(UserManager.Instance.IdsDeckPlayerHeroes[1]);
                _deckCardControl2.CardControlInput.OnInputClickEvent -= OnHeroCard1Click;
                _deckCardControl2.CardControlInput.OnInputClickEvent += OnHeroCard1Click;
            }
            else
            {
                _deckCardGameObject2.SetActive(false);
            }

            if (UserManager.Instance.IdsDeckPlayerHeroes[2] >= 0)
            {
                _deckCardGameObject3.SetActive(true);
                _deckCardControl3.ShowLifeBar = true;
                _deckCardControl3.ChangeHeroConfiguration(UserManager.Instance.IdsDeckPlayerHeroes[2]);
                _deckCardControl3.CardControlInput.OnInputClickEvent -= OnHeroCard2Click;
                _deckCardControl3.CardControlInput.OnInputClickEvent += OnHeroCard2Click;
            }
            else
            {
                _deckCardGameObject3.SetActive(false);
            }
        }

        /// <summary>
        /// Each handler reads the hero id from UserManager when the click happens, so the card
        /// opens whichever hero is in that slot now.
        /// </summary>
        private void OnHeroCard0Click(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            ShowHeroInfo(UserManager.Instance.IdsDeckPlayerHeroes[0]);
        }

        private void OnHeroCard1Click(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            ShowHeroInfo(UserManager.Instance.IdsDeckPlayerHeroes[1]);
        }

        private void OnHeroCard2Click(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            ShowHeroInfo(UserManager.Instance.IdsDeckPlayerHeroes[2]);
        }

        /// <summary>
        /// The parameter receives a hero id taken from the deck slot. The hero info screen is
        /// loaded or fetched, then shown, then configured for that hero. After that, a generic UI
        /// sound plays followed by the hero's own gacha sound from HeroAssetsManager.
        /// </summary>
        private void ShowHeroInfo(int heroIndex)
        {
            BuilderHeroInfoScreenController builderHeroInfoScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHeroInfoScreenController>(true);
            ScreenManager.Instance.ShowScreen(builderHeroInfoScreenController, new ScreenManager.ShowParameters(62));
            builderHeroInfoScreenController.ConfigurePanel(heroIndex);

            AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);
            AudioManager.Instance.PlayAudio(HeroAssetsManager.Instance.GetHeroGachaSound(heroIndex), false);
        }
        #endregion

        #region Heroes Warning Panel
        public void ShowHeroesWarningPanel(bool open, bool animate)
        {
        }

        public bool IsHeroesWarningPanelOpen()
        {
            return _isHeroesWarningPanelOpen;
        }

        public void UpdateHeroesWarningPanel()
        {
        }

        /// <summary>
        /// The loop covers exactly three deck slots. An empty slot, or a living hero at or above
        /// the potion threshold, hides its button. A dead hero gets the revive label and tag i, and
        /// a living hero under the threshold gets the heal label and tag 3+i.
        /// </summary>
        public void UpdateUseItem()
        {
            for (int i = 0; i < 3; i++)
            {
                int idHero = UserManager.Instance.IdsDeckPlayerHeroes[i];
                if(idHero >= 0)
                {
                    if (HeroesManager.Instance.IsHeroAlive(idHero) == false)
                    {
                        _giveItemText[i].text = TextsInGameData.Instance.HEROES_REVIVE_BUTTON_LABEL;
                        _giveItemControlInput[i].gameObject.SetActive(true);
                        // The tag carries both the slot and the action, so a single click handler
                        // on the controller side can tell revive in slot 2 (APPLE_2) apart from
                        // heal in slot 2 (LIFE_POTION_2).
                        _giveItemControlInput[i].Tag = (BuilderPrefightScreenView.HWPItemButtonTag)(i);
                    }
                    else
                    {
                        if (HeroesManager.Instance.IsHeroUnderPotionThreshold(idHero))
                        {
                            _giveItemText[i].text = TextsInGameData.Instance.HEROES_HEAL_BUTTON_LABEL;
                            _giveItemControlInput[i].gameObject.SetActive(true);
                            _giveItemControlInput[i].Tag = (BuilderPrefightScreenView.HWPItemButtonTag)(3+i);
                        }
                        else
                        {
                            _giveItemControlInput[i].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    _giveItemControlInput[i].gameObject.SetActive(false);
                }
            }
        }
        #endregion
    }
}
