/*
 * Runs the builder-mode HUD by holding inspector references to many widgets, exposing most of them
 * through read-only properties and animating them through TweenManager. Awake caches the blocking
 * foreground's authored alpha first. Init then fills the resource texts and ship bar, hides the QA
 * and testing widgets, resets the balance frames and evolution effects, and subscribes to
 * GameBuilderManager prestige events that clear and restore that alpha. Most Show* methods stop
 * the target's running tween and then slide, scale or fade it between two fixed values, or snap to
 * the end value when not animating. Activate* methods mostly toggle GameObjects or run pop-in
 * scales, and data is read from UserManager and EconomyManager at call time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using TaldeNor.Audio;

using ClashOfClickers.Documents;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
	/// <summary>
	/// Apart from the alpha cached in Awake, the view writes no runtime state of its own. Its
	/// properties let other code wire handlers onto the ControlInputs and write into the texts and
	/// images.
	/// </summary>
	public class BuilderHUDScreenView : ScreenView
	{
		#region Inspector variables
		[SerializeField] private Canvas _canvas;

		// Inspector: Blocking foreground
		[SerializeField] private ControlInput _blockingForegroundControlInput;
		[SerializeField] private Graphic _blockingForegroundGraphic;

		// Inspector: Resources and stats texts
		[Header("Resources and Stats Texts")]
		[SerializeField] private Text _resourcesC1Text;
		[SerializeField] private Text _resourcesC2Text;
		[SerializeField] private Text _resourcesHCText;
        [SerializeField] private Text _resourcesPPText;
        [SerializeField] private Text _playerLevelText;
		[SerializeField] private Text _playerLevelProgressText;
        [SerializeField] private Text _textResourcesPerSecond;
        [SerializeField] private Color[] _textStrengthColors;

        // Inspector: Progress bars
        [Header("Progress Bars")]
		[SerializeField] private Image _playerLevelProgressBarImage;
		[SerializeField] private Image _shipCapacityProgressBarImage;
		[SerializeField] private Text _shipAmountText;

        // Inspector: Resources
        [Header("Resources Widgets And GameObjects")]
        [SerializeField] private GameObject _resourcesWidgetGameObject;
        [SerializeField] private Graphic _resourcesWidgetGraphic;
        [SerializeField] private RectTransform _resourcesWidgetRectTransform;

        // Inspector: Buttons
        [Header("Buttons")]
		[SerializeField] private ControlInput _resourcesHCMoreControlInput;
        [SerializeField] private ControlInput _settingsControlInput;
        /// <summary>
        /// AnimateButtonSelected fades between these two colors: from unselected to selected when
        /// selecting, and from selected to unselected when deselecting.
        /// </summary>
        [SerializeField] private Color _upgradesButtonsSelectedColor;
		[SerializeField] private Color _upgradesButtonsUnselectedColor;
        [SerializeField] private float _balanceWidgetOffset;

        // Inspector: Fight button
        [Header("Fight Button")]
		[SerializeField] private ControlInput _fightButton;
		[SerializeField] private Graphic _fightButtonGraphic;
		[SerializeField] private Graphic _fightGlowGraphic;
		[SerializeField] private Graphic _fightTextGraphic;
		[SerializeField] private CanvasGroup _fightTextCanvasGroup;
		[SerializeField] private Text _fightButtonTextDifficultyText;
		[SerializeField] private Image _fightButtonDifficulty;
		[SerializeField] private float fightButtonIniY = -150f;							// Position on Y start	
		[SerializeField] private float fightButtonEndY = 285f;							// Position on Y end

		// Inspector: Back button
		[SerializeField] private ControlInput _backButton;

		// Inspector: Transition clouds
		[Header("Clouds")]
		[SerializeField] private Graphic _cloudsALeft;
		[SerializeField] private Graphic _cloudsARight;
		[SerializeField] private Graphic _cloudsBLeft;
		[SerializeField] private Graphic _cloudsBRight;
        [SerializeField] private float cloudsAOpenClosePosX = 1500f;						// Movement distance
		[SerializeField] private float cloudsAOpenCloseTime = 1f;							// Time of the movement
		[SerializeField] private float cloudsACloseDelay = 0.5f;							// Delay at the end
		[SerializeField] private float cloudsAOpenDelay;									// Delay at the end
		/// <summary>
		/// Opening moves each cloud from 0 out to its offset distance, and closing moves it back
		/// from that offset to 0. Each direction has its own easing and delay.
		/// </summary>
		[SerializeField] private TweenManager.Easing cloudsAOpenEasing = 	TweenManager.Easing.EaseInCubic;
		[SerializeField] private TweenManager.Easing cloudsACloseEasing = 	TweenManager.Easing.EaseOutCubic;

		[SerializeField] private float cloudsBOpenClosePosX = 1500f;						// Position on X that start the second clouds		
		[SerializeField] private float cloudsBOpenCloseTime = 1f;							// Time of the movement
		[SerializeField] private float cloudsBOpenDelay = 0.5f;							// Delay at the end
		[SerializeField] private float cloudsBCloseDelay;							// Delay at the end
		[SerializeField] private TweenManager.Easing cloudsBOpenEasing = 	TweenManager.Easing.EaseInCubic;
		[SerializeField] private TweenManager.Easing cloudsBCloseEasing = 	TweenManager.Easing.EaseOutCubic;

		// Inspector: Root HUD
		[Header("HUDRoot")]
		[SerializeField] private GameObject _HUDRootGameObject;

		private bool _bottomButtonsShowing;

		// Inspector: Spawn Notification Points
		[Header("Spawn Notification Points")]
		[SerializeField] private Transform _totemTransform;
		[SerializeField] private Transform _shipIsFullTransform;
        [SerializeField] private Transform _buildingATransform;
        [SerializeField] private Transform _buildingBTransform;
        [SerializeField] private Transform _buildingCTransform;
        [SerializeField] private Transform _notEnoughUnitsTransform;

        // Inspector: Building balance
        [SerializeField] private Color _baseBalanceColor;
        [SerializeField] private Color[] _glowBalanceColors;
        [SerializeField] private GameObject[] _balanceFrameImagesA;
        [SerializeField] private GameObject[] _balanceFrameImagesB;
        [SerializeField] private GameObject[] _balanceFrameImagesC;

        // Inspector: Building characters
        [SerializeField] private GameObject _buildingCharactersWidget;
        /// <summary>
        /// Target scale of the character pop-in in ActivateBuildingCharactersWidget, and the scale
        /// snapped to when a pop-in is already running.
        /// </summary>
        [SerializeField] private float _buildingCharacterAnimSize = 1.2f;
        [SerializeField] private Image[] _buildingCharactersImages;
        [SerializeField] private Image[] _buildingCharactersLocks;
        [SerializeField] private Color[] _buildingCharactersTints;

		// Inspector: HUD Progess
		[Header("Progress")]
		[SerializeField] private Text _progressLevel1;
		[SerializeField] private Text _progressLevel2;
		[SerializeField] private Text _progressLevel3;

		#region QA
		// Inspector: QA
		[Header("QA")]
        [SerializeField] private Text _qaVersion;
        [SerializeField] private Text _qaAlerts;
		[SerializeField] private ControlInput _qaOrbesBtt;
		[SerializeField] private ControlInput _qaC2Btt;
		[SerializeField] private ControlInput _qaC3Btt;
        [SerializeField] private ControlInput _qaHeroBtt;
        [SerializeField] private ControlInput _qaTutorialBtt;
        [SerializeField] private ControlInput _qaTutorial2Btt;
        [SerializeField] private ControlInput _qaAdsBtt;
        [SerializeField] private ControlInput _qaSkillBtt;
        [SerializeField] private ControlInput _qaInfoBtt;
        [SerializeField] private ControlInput _qaCollecBtt;
        [SerializeField] private ControlInput _qaStageBtt;
		#endregion

		// Inspector: Offerings Timers
		[Header("Offering timers")]
		[SerializeField] private GameObject _offeringTimersObject;
		[SerializeField] private Sprite[] _merchanIconSprites;

		// Inspector: Starter pack
		[Header("Starter pack")]
		[SerializeField] private ControlInput _starterPackControlInput;
		[SerializeField] private Text _starterPackClockText;

        // Inspector: Horgr Evolution
        [Header("Horgr Evolution")]
        [SerializeField] private Graphic _evolutionParticle;
        /// <summary>
        /// The particle starts with a y scale of 0.1 and grows to the end scale. With these
        /// defaults it only stretches vertically.
        /// </summary>
        [SerializeField] private Vector3 _evolutionParticleIniScale = new Vector3(1f, 0.1f, 1f);
        [SerializeField] private Vector3 _evolutionParticleEndScale = new Vector3(1f, 1f, 1f);
        [SerializeField] private float _evolutionParticleDuration = 0.5f;
        /// <summary>
        /// This delay plus the scale duration gives HorgrEvolutionAnimationDuration, which is 3 +
        /// 0.5 = 3.5 s with the defaults.
        /// </summary>
        [SerializeField] private float _evolutionParticleDelay = 3f;
        [SerializeField] private float _evolutionParticleAlphaDuration = 0.5f;
        [SerializeField] private float _evolutionParticleAlphaDelay = 3f;
        [Space(10)]
        [SerializeField] Animation _explosion;
        /// <summary>
        /// Seconds passed to Invoke before PlayExplosion runs, counted from
        /// StartEvolutionAnimation.
        /// </summary>
        [SerializeField] private float _explosionDelay;

        // Inspector: Merchant Notification
        [Header("Merchant Notification")]
        [SerializeField] private GameObject _merchantNotificationGameObject;
        [SerializeField] private Text _merchantNotificationText;
        [SerializeField] private Graphic _merchantNotificationGraphic;
        /// <summary>
        /// x is the visible scale and y is the hidden scale. ShowMerchantNotification applies the
        /// chosen value uniformly on all three axes.
        /// </summary>
        [SerializeField] private Vector2 _merchantNotificationAnimationScale;

        // Local
        private float _blockingForegroundGraphicAlpha;

        // Inspector: Fast forward
        [Header("Fast forward")]
        [SerializeField] private ControlInput _fastForwardBtt;
        [SerializeField] private GameObject _fastForwardGlow;
        [SerializeField] private Graphic _fastForwardGraphic;
        /// <summary>
        /// x is the anchored y of the shown button and y is the anchored y of the hidden button.
        /// These are positions, not x/y coordinates.
        /// </summary>
        [SerializeField] private Vector2 _fastForwardAnimationPos;

        // Inspector: Testing
        [Header("Testing")]
        [SerializeField] private GameObject _testingSkills;
        [SerializeField] private Text _testingSkillsText;
        [SerializeField] private GameObject _testingInfo;
        [SerializeField] private Text _testingInfoText;
		#endregion

		#region Base implementation
		public Canvas Canvas
		{
			get
			{
				return _canvas;
			}
		}

		public ControlInput BlockingForegroundControlInput
		{
			get
			{
				return _blockingForegroundControlInput;
			}
		}

		public Text ResourcesC1Text
		{
			get
			{
				return _resourcesC1Text;
			}
		}

		public Text ResourcesC2Text
		{
			get
			{
				return _resourcesC2Text;
			}
		}

		public Text ResourcesHCText
		{
			get
			{
				return _resourcesHCText;
			}
		}

        public Text ResourcesPPText
        {
            get
            {
                return _resourcesPPText;
            }
        }

        public Text PlayerLevelText
        {
            get
            {
                return _playerLevelText;
            }
        }

		public Text PlayerLevelProgressText
		{
			get
			{
				return _playerLevelProgressText;
			}
		}

        public Text TextResourcesPerSecond
        {
            get
            {
                return _textResourcesPerSecond;
            }
        }

        public Color[] TextStrengthColors
        {
            get
            {
                return _textStrengthColors;
            }
        }

        public RectTransform ResourcesWidgetRectTransform
        {
            get
            {
                return _resourcesWidgetRectTransform;
            }
        }

		public ControlInput ResourcesHCMoreControlInput
		{
			get
			{
				return _resourcesHCMoreControlInput;
			}
		}

        public ControlInput SettingsControlInput
        {
            get
            {
                return _settingsControlInput;
            }
        }

        public float BalanceWidgetOffset
        {
            get
            {
                return _balanceWidgetOffset;
            }
        }

        public ControlInput FightButton
        {
            get
            {
                return _fightButton;
            }
        }

        public Text FightButtonDifficultyText
        {
            get
            {
                return _fightButtonTextDifficultyText;
            }
        }

        public Image FightButtonDifficulty
        {
            get
            {
                return _fightButtonDifficulty;
            }
        }

        public ControlInput BackButton
        {
            get
            {
                return _backButton;
            }
        }

        public Transform TotemTransform
        {
            get
            {
                return _totemTransform;
            }
        }

        public Transform ShipIsFullTransform
        {
            get
            {
                return _shipIsFullTransform;
            }
        }

        public Transform BuildingATransform
        {
            get
            {
                return _buildingATransform;
            }
        }

        public Transform BuildingBTransform
        {
            get
            {
                return _buildingBTransform;
            }
        }

        public Transform BuildingCTransform
        {
            get
            {
                return _buildingCTransform;
            }
        }

        public Transform NotEnoughUnityTransform
        {
            get
            {
                return _notEnoughUnitsTransform;
            }
        }

        public Color BaseBalanceColor
        {
            get
            {
                return _baseBalanceColor;
            }
        }

        public Color[] GlowBalanceColors
        {
            get
            {
                return _glowBalanceColors;
            }
        }

        public GameObject[] BalanceFrameImagesA
        {
            get
            {
                return _balanceFrameImagesA;
            }
        }

        public GameObject[] BalanceFrameImagesB
        {
            get
            {
                return _balanceFrameImagesB;
            }
        }

        public GameObject[] BalanceFrameImagesC
        {
            get
            {
                return _balanceFrameImagesC;
            }
        }

        public GameObject BuildingCharactersWidget
        {
            get
            {
                return _buildingCharactersWidget;
            }
        }

        public float BuildingCharacterAnimSize
        {
            get
            {
                return _buildingCharacterAnimSize;
            }
        }

        public Image[] BuildingCharactersImages
        {
            get
            {
                return _buildingCharactersImages;
            }
        }

        public Image[] BuildingCharactersLocks
        {
            get
            {
                return _buildingCharactersLocks;
            }
        }

        public Color[] BuildingCharactersTints
        {
            get
            {
                return _buildingCharactersTints;
            }
        }

		#region QA
        public ControlInput QAorbesBtt
        {
            get
            {
                return _qaOrbesBtt;
            }
        }

		public ControlInput QAc2Btt
		{
			get
			{
				return _qaC2Btt;
			}
		}

		public ControlInput QAc3Btt
		{
			get
			{
				return _qaC3Btt;
			}
		}

        public ControlInput QaHeroBtt
        {
            get
            {
                return _qaHeroBtt;
            }
        }

        public ControlInput QAtutorialBtt
        {
            get
            {
                return _qaTutorialBtt;
            }
        }

        public ControlInput QAtutorial2Btt
        {
            get
            {
                return _qaTutorial2Btt;
            }
        }

        public ControlInput QAAdsBtt
        {
            get
            {
                return _qaAdsBtt;
            }
        }

        public ControlInput QaSkillBtt
        {
            get
            {
                return _qaSkillBtt;
            }
        }

        public ControlInput QaInfoBtt
        {
            get
            {
                return _qaInfoBtt;
            }
        }

        public ControlInput QaCollecBtt
        {
            get
            {
                return _qaCollecBtt;
            }
        }

        public ControlInput QaStageBtt
        {
            get
            {
                return _qaStageBtt;
            }
        }
        #endregion

        

        public GameObject OfferingTimersObject
        {
			get
			{
				return _offeringTimersObject;
			}
		}

		public Sprite[] MerchanIconSprites
		{
			get
			{
				return _merchanIconSprites;
			}
		}

		public ControlInput StarterPackControlInput
		{
			get
			{
				return _starterPackControlInput;
			}
		}

		public Text StarterPackClockText
		{
			get
			{
				return _starterPackClockText;
			}
		}
		#endregion

        /// <summary>
        /// Sum of the scale delay and scale duration only. The alpha fade has its own delay and
        /// duration and can end later if those fields are set larger.
        /// </summary>
        public float HorgrEvolutionAnimationDuration
        {
            get
            {
                return _evolutionParticleDelay + _evolutionParticleDuration;
            }
        }

        public ControlInput FastForwardBtt
        {
            get
            {
                return _fastForwardBtt;
            }
        }

        public GameObject FastForwardGlow
        {
            get
            {
                return _fastForwardGlow;
            }
        }

        public GameObject TestingSkills
        {
            get
            {
                return _testingSkills;
            }
        }

        public Text TestingSkillsText
        {
            get
            {
                return _testingSkillsText;
            }
        }

        public GameObject TestingInfo
        {
            get
            {
                return _testingInfo;
            }
        }

        public Text TestingInfoText
        {
            get
            {
                return _testingInfoText;
            }
        }

        /// <summary>
        /// Must run before ShowBlockingForeground and the prestige handlers, because they all fade
        /// to or restore this cached value. If the cache were missing, the foreground would be
        /// shown fully transparent.
        /// </summary>
        private void Awake()
		{
            _blockingForegroundGraphicAlpha = _blockingForegroundGraphic.color.a;
		}

        public void Init()
		{
			
			// ToPrettyString formats the values. The texts are written once here, and later
			// updates go through the exposed Text properties.
			_resourcesC1Text.text = UserManager.Instance.Resource1.ToPrettyString();
			_resourcesC2Text.text = UserManager.Instance.Resource2.ToPrettyString();
			_resourcesHCText.text = UserManager.Instance.Resource3Hard.ToPrettyString();
			UpdateShipCapacity();

			// QA
			configureQAHUD();

            // Hides the foreground immediately: alpha goes from the cached value to 0 with a
            // zero-length tween.
            ShowBlockingForeground(false, false);

            // Building balance
            for(int i = 0; i < _balanceFrameImagesA.Length; i++)
            {
                _balanceFrameImagesA[i].SetActive(false);
            }
            for (int i = 0; i < _balanceFrameImagesB.Length; i++)
            {
                _balanceFrameImagesB[i].SetActive(false);
            }
            for (int i = 0; i < _balanceFrameImagesC.Length; i++)
            {
                _balanceFrameImagesC[i].SetActive(false);
            }

            // Horgr evolution
            _evolutionParticle.gameObject.SetActive(false);
            _explosion.gameObject.SetActive(false);
            // Removing a handler before adding it keeps repeated Init calls from subscribing the
            // same handler twice. The -= call does nothing when the handler is absent.
            GameBuilderManager.Instance.OnPrestigeStartAnim -= OnPrestigeStartAnimHandler;
            GameBuilderManager.Instance.OnPrestigeStartAnim += OnPrestigeStartAnimHandler;
            GameBuilderManager.Instance.OnPrestigeEndAnim -= OnPrestigeEndAnimHandler;
            GameBuilderManager.Instance.OnPrestigeEndAnim += OnPrestigeEndAnimHandler;

            // The hard-currency "more" button only accepts input once the tutorial is DONE or in
            // FREE_TIME. Any other state disables it.
            _resourcesHCMoreControlInput.Enabled = UserManager.Instance.CurrentTutorial == User.TutorialState.DONE ||
                                                   UserManager.Instance.CurrentTutorial == User.TutorialState.FREE_TIME;
        }

		/// <summary>
		/// Scales the fill by Strength against the ship's current-level capacity. The label shows
		/// TotalUnits over that same capacity.
		/// </summary>
		public void UpdateShipCapacity()
		{
			// The ratio is scaled by 1000, formatted to text, parsed back and divided by 1000. For
			// example, strength 250 with capacity 1000 gives 250000 / 1000 = 250, which becomes
			// 0.25. Image.fillAmount clamps the result to the range 0 to 1.
			_shipCapacityProgressBarImage.fillAmount = float.Parse((UserManager.Instance.Strength * 1000 / EconomyManager.Instance.GetShipStrengthCurrentLevel()).ToString())/1000;
			_shipAmountText.text = UserManager.Instance.TotalUnits.ToString() + "/" + EconomyManager.Instance.GetShipStrengthCurrentLevel();
		}

		/// <summary>
		/// Fades between 0 and the alpha cached in Awake. Showing goes 0 → cached, and hiding goes
		/// cached → 0. With animate false the tween length is 0 s instead of 0.3 s.
		/// </summary>
		public void ShowBlockingForeground (bool show, bool animate)
		{
			float iniAlpha = show ? 0 : _blockingForegroundGraphicAlpha;
			float endAlpha = show ? _blockingForegroundGraphicAlpha : 0;

			// Enable / disable
			if (show)
			{
				// Activated before the fade starts so a fade-in is visible. On hide the object is
				// left active here, and the final tween argument is true only when hiding.
				_blockingForegroundGraphic.gameObject.SetActive (true);
			}

			// Stops any fade in progress so a quick show/hide toggle starts from the requested
			// start alpha, not from a half-finished tween.
			TweenManager.Instance.TryStopColorCurve (_blockingForegroundGraphic);
			TweenManager.Instance.NewColorCurveAlpha (_blockingForegroundGraphic, iniAlpha, endAlpha, animate ? 0.3f : 0f, TweenManager.Easing.EaseOutQuad, 0f, TweenManager.LoopMode.None, 100000, false, !show);
		}

		/// <summary>
		/// Slides the resources widget vertically. Showing moves anchored y from 350 to 0, and
		/// hiding moves it from 0 to 350, over 0.3 s.
		/// </summary>
		public void ShowResources(bool activate)
        {
            // Despite its name, currentY holds the current anchored x. That x is kept fixed as the
            // horizontal coordinate of both ends of the slide.
            float currentY = _resourcesWidgetGraphic.rectTransform.anchoredPosition.x;
            float ini = activate ? 350 : 0;
            float end = activate ? 0 : 350;
            TweenManager.Instance.TryStopPositionCurve(_resourcesWidgetGraphic);
            TweenManager.Instance.NewPositionCurve(_resourcesWidgetGraphic, new Vector2(currentY, ini), new Vector2(currentY, end), 0.3f, TweenManager.Easing.EaseInOutQuad, 0f, TweenManager.LoopMode.None, 0f);
        }

        /// <summary>
        /// Toggles the widget's GameObject outright, unlike ShowResources, which only moves it.
        /// </summary>
        public void ActivateResources(bool activate)
        {
            _resourcesWidgetGameObject.SetActive(activate);
        }

        /// <summary>
        /// Animates the Graphic on the back button's parent, not the button itself. Showing slides
        /// anchored y from -200 to 150, and hiding slides it back, over 0.3 s.
        /// </summary>
        public void ShowBackButton(bool activate)
        {
            // Looked up on every call. The parent object must carry a Graphic component or the
            // tween calls receive null.
            Graphic button = _backButton.transform.parent.gameObject.GetComponent<Graphic>();

            float currentX = button.rectTransform.anchoredPosition.x;
            float time = 0.3f;
            float ini = activate ? -200f : 150;
            float end = activate ? 150 : -200f;

            TweenManager.Instance.TryStopPositionCurve(button);
            TweenManager.Instance.NewPositionCurve(button, new Vector2(currentX, ini), new Vector2(currentX, end), time, TweenManager.Easing.EaseInOutQuart, 0f, TweenManager.LoopMode.None, 0f);
        }

        /// <summary>
        /// Toggles the back button's parent GameObject, the same object ShowBackButton animates.
        /// </summary>
        public void ActivateBackButton(bool activate)
        {
            _backButton.transform.parent.gameObject.SetActive(activate);
        }

        /// <summary>
        /// Showing moves anchored y from fightButtonIniY to fightButtonEndY (defaults -150 to 285),
        /// and hiding reverses that. The optional delay applies only when animating.
        /// </summary>
        public void ShowFightButton(bool activate, bool animate = false, float delay = 0)
        {
            float currentX = _fightButtonGraphic.rectTransform.anchoredPosition.x;
            float time = 0.3f;
            float ini = activate ? fightButtonIniY : fightButtonEndY;
            float end = activate ? fightButtonEndY : fightButtonIniY;

            // Stopped before both branches so an earlier slide cannot keep moving the button after
            // an instant placement.
            TweenManager.Instance.TryStopPositionCurve(_fightButtonGraphic);

            if (animate)
            {
                TweenManager.Instance.NewPositionCurve(_fightButtonGraphic, new Vector2(currentX, ini), new Vector2(currentX, end), time, TweenManager.Easing.EaseInOutQuart, delay, TweenManager.LoopMode.None, 0f);
            }
            else
            {
                // With no animation the button jumps to the end position and keeps its current x.
                _fightButtonGraphic.rectTransform.anchoredPosition = new Vector2 (currentX, end);
            }
        }

        /// <summary>
        /// Same pattern as ShowFightButton, with _fastForwardAnimationPos.x as the shown y and
        /// _fastForwardAnimationPos.y as the hidden y.
        /// </summary>
        public void ShowFastForwardButton(bool activate, bool animate = false, float delay = 0f)
        {
            float currentX = _fastForwardGraphic.rectTransform.anchoredPosition.x;
            float time = 0.3f;
            float ini = activate ? _fastForwardAnimationPos.y : _fastForwardAnimationPos.x;
            float end = activate ? _fastForwardAnimationPos.x : _fastForwardAnimationPos.y;

            TweenManager.Instance.TryStopPositionCurve(_fastForwardGraphic);

            if (animate)
            {
                TweenManager.Instance.NewPositionCurve(_fastForwardGraphic, new Vector2(currentX, ini), new Vector2(currentX, end), time, TweenManager.Easing.EaseInOutQuart, delay, TweenManager.LoopMode.None, 0f);
            }
            else
            {
                _fastForwardGraphic.rectTransform.anchoredPosition = new Vector2(currentX, end);
            }
        }

        /// <summary>
        /// Starts a looping glow fade and text pulse with a sound when activating, and stops both
        /// when deactivating.
        /// </summary>
        public void ShowFightButtonReady(bool activate)
        {
            if (activate)
            {
                // Only if not activated before
                if (!TweenManager.Instance.HasColorCurve(_fightGlowGraphic) && !TweenManager.Instance.HasScaleCurve (_fightTextGraphic))
                {
                    // Both loops run until the deactivate branch stops them. The glow pulses alpha
                    // 0→1 every 0.5 s and the text pulses scale 1→1.1 every 1 s.
                    TweenManager.Instance.NewColorCurveAlpha(_fightGlowGraphic, 0, 1, 0.5f, TweenManager.Easing.EaseOutSineHalf, 0f, TweenManager.LoopMode.Loop);
                    TweenManager.Instance.NewScaleCurve(_fightTextGraphic, Vector3.one, Vector3.one * 1.1f, 1f, TweenManager.Easing.EaseOutSineHalf, 0, TweenManager.LoopMode.Loop);

                    // Inside the guard, so the ready sound plays once per activation rather than
                    // on every call while the button is already glowing.
                    AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonReadyFight);
                }
            }
            else if (!activate)
            {
                // Stopping the glow tween leaves its alpha wherever it was, so alpha is forced to
                // 0 below. The text scale is not reset here.
                TweenManager.Instance.TryStopColorCurve(_fightGlowGraphic);
                TweenManager.Instance.TryStopScaleCurve(_fightTextGraphic);
                Color color = _fightGlowGraphic.color;
                color.a = 0;
                _fightGlowGraphic.color = color;
            }
        }

        /// <summary>
        /// Turns only the Graphic and ControlInput components on the root object itself on or off.
        /// The root stays active and its children keep their own components.
        /// </summary>
        public void ShowHUDRoot(bool activate)
        {
            ShowButton(_HUDRootGameObject.gameObject, activate);
        }

        /// <summary>
        /// Deactivates the whole root GameObject and all its children, unlike ShowHUDRoot.
        /// </summary>
        public void SetActiveRootHUD(bool activate)
        {
            _HUDRootGameObject.SetActive(activate);
        }

        /// <summary>
        /// Each child pops in from scale 0 when activating, or drops instantly to scale 0 when
        /// deactivating.
        /// </summary>
        public void ActivateBuildingCharactersWidget(bool activate)
        {
            if (activate)
            {
                for (int i = 0; i < _buildingCharactersWidget.transform.childCount; i++)
                {
                    // A fresh pop-in gets a random duration between 0.7 and 1.3 s after a 0.5 s
                    // delay, so the characters do not land together. For example, Random.value
                    // 0.25 gives 0.7 + 0.15 = 0.85 s.
                    if (!TweenManager.Instance.HasScaleCurve(_buildingCharactersWidget.transform.GetChild(i).GetComponent<Graphic>()))
                        TweenManager.Instance.NewScaleCurve(_buildingCharactersWidget.transform.GetChild(i).GetComponent<Graphic>(), Vector3.zero, _buildingCharacterAnimSize * Vector3.one, 0.7f + (0.6f * UnityEngine.Random.value), TweenManager.Easing.EaseOutElastic, 0.5f, TweenManager.LoopMode.None, 0f);
                    else
                    {
                        // When a pop-in is already running, a second activate finishes it at once
                        // by snapping to the target size instead of restarting it from 0.
                        TweenManager.Instance.StopScaleCurve(_buildingCharactersWidget.transform.GetChild(i).GetComponent<Graphic>());
                        _buildingCharactersWidget.transform.GetChild(i).localScale = _buildingCharacterAnimSize * Vector3.one;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _buildingCharactersWidget.transform.childCount; i++)
                {
                    if(TweenManager.Instance.HasScaleCurve(_buildingCharactersWidget.transform.GetChild(i).GetComponent<Graphic>()))
                        TweenManager.Instance.StopScaleCurve(_buildingCharactersWidget.transform.GetChild(i).GetComponent<Graphic>());

                    // Reads the child through the BuildingCharactersWidget property, which returns
                    // the same object as _buildingCharactersWidget.
                    BuildingCharactersWidget.transform.GetChild(i).transform.localScale = Vector3.zero;
                }
            }
        }

		/// <summary>
		/// Same pop-in and collapse scheme as the building characters, but with a target scale of
		/// 1.
		/// </summary>
		public void ActivateOfferingWidget(bool activate)
		{
			if (activate)
			{
				for (int i = 0; i < OfferingTimersObject.transform.childCount; i++)
                {
					// The loop stops at the first child without a Graphic, so every animated child
					// must come before any child that lacks one.
					if(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>() == null)
					{
						break;
					}
					else if (!TweenManager.Instance.HasScaleCurve(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>()))
					{
						// Random duration between 0.7 and 1.3 s with a 0.5 s delay, scaling from 0
						// to 1 with elastic easing.
						TweenManager.Instance.NewScaleCurve(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>(), Vector3.zero, Vector3.one, 0.7f + (0.6f * UnityEngine.Random.value), TweenManager.Easing.EaseOutElastic, 0.5f, TweenManager.LoopMode.None, 0f);
					}
					else
					{
						// A second activate call during the pop-in stops it and snaps the child to
						// full size.
						TweenManager.Instance.StopScaleCurve(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>());
						OfferingTimersObject.transform.GetChild(i).localScale = Vector3.one;
					}
                }
            }
            else
            {
                // Applies the same Graphic stop rule as activation, so children after the first
                // non-Graphic child keep their current scale.
                for (int i = 0; i < OfferingTimersObject.transform.childCount; i++)
				{
					if(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>() == null)
					{
						break;
					}
					else if(TweenManager.Instance.HasScaleCurve(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>()))
					{
						TweenManager.Instance.StopScaleCurve(OfferingTimersObject.transform.GetChild(i).GetComponent<Graphic>());
					}
					
					// Reached for every child with a Graphic, whether or not a tween was running.
					OfferingTimersObject.transform.GetChild(i).localScale = Vector3.zero;
                }
            }
        }

		/// <summary>
		/// Closing moves the four clouds from their side offsets to x = 0. The right-hand clouds
		/// start 10% farther out and take 10% longer than the left-hand ones.
		/// </summary>
		public void CloseClouds(Action onFinishedCallback = null)
		{
			TweenManager.Instance.TryStopPositionCurve (_cloudsALeft);
			TweenManager.Instance.TryStopPositionCurve (_cloudsARight);

			// Cloud A
			TweenManager.Instance.NewPositionCurve (_cloudsALeft, new Vector3 (-cloudsAOpenClosePosX, 0, 0), new Vector3 (0, 0, 0), 
				cloudsAOpenCloseTime, cloudsACloseEasing, cloudsACloseDelay);
            // The callback is attached only to cloud A's right half. With the defaults it fires
            // after 0.5 s delay + 1.1 s = 1.6 s, while cloud B, with no close delay, has finished
            // at 1.1 s.
            TweenManager.Instance.NewPositionCurve (_cloudsARight, new Vector3 (cloudsAOpenClosePosX * 1.1f, 0, 0), new Vector3 (0, 0, 0), 
				cloudsAOpenCloseTime * 1.1f, cloudsACloseEasing, cloudsACloseDelay, TweenManager.LoopMode.None,  100000, false, false, onFinishedCallback);

			// Cloud B
			TweenManager.Instance.TryStopPositionCurve (_cloudsBLeft);
			TweenManager.Instance.TryStopPositionCurve (_cloudsBRight);

			// Cloud B is not awaited by the callback, so a larger cloudsBCloseDelay or time can
			// leave it still moving when the callback fires.
			TweenManager.Instance.NewPositionCurve (_cloudsBLeft, new Vector3 (-cloudsBOpenClosePosX, 0, 0), new Vector3 (0, 0, 0), 
				cloudsBOpenCloseTime, cloudsBCloseEasing, cloudsBCloseDelay);

			TweenManager.Instance.NewPositionCurve (_cloudsBRight, new Vector3 (cloudsBOpenClosePosX * 1.1f, 0, 0), new Vector3 (0, 0, 0), 
				cloudsBOpenCloseTime * 1.1f, cloudsBCloseEasing, cloudsBCloseDelay);
		}

		/// <summary>
		/// The reverse of CloseClouds: each cloud goes from x = 0 out to its offset, with the open
		/// easings and delays.
		/// </summary>
		public void OpenClouds(Action onFinishedCallback = null)
		{
			TweenManager.Instance.TryStopPositionCurve (_cloudsALeft);
			TweenManager.Instance.TryStopPositionCurve (_cloudsARight);
			TweenManager.Instance.NewPositionCurve (_cloudsALeft, new Vector3 (0, 0, 0), new Vector3 (-cloudsAOpenClosePosX, 0, 0), 
				cloudsAOpenCloseTime, cloudsAOpenEasing, cloudsAOpenDelay);
			TweenManager.Instance.NewPositionCurve (_cloudsARight, new Vector3 (0, 0, 0), new Vector3 (cloudsAOpenClosePosX * 1.1f, 0, 0), 
				cloudsAOpenCloseTime * 1.1f, cloudsAOpenEasing, cloudsAOpenDelay);

			TweenManager.Instance.TryStopPositionCurve (_cloudsBLeft);
			TweenManager.Instance.TryStopPositionCurve (_cloudsBRight);
			TweenManager.Instance.NewPositionCurve (_cloudsBLeft, new Vector3 (0, 0, 0), new Vector3 (-cloudsBOpenClosePosX, 0, 0), 
				cloudsBOpenCloseTime, cloudsBOpenEasing, cloudsBOpenDelay);
			// Here the callback sits on cloud B's right half. With the defaults it fires after 0.5
			// s + 1.1 s = 1.6 s, after cloud A has finished at 1.1 s.
			TweenManager.Instance.NewPositionCurve (_cloudsBRight, new Vector3 (0, 0, 0), new Vector3 (cloudsBOpenClosePosX * 1.1f, 0, 0), 
				cloudsBOpenCloseTime * 1.1f, cloudsBOpenEasing, cloudsBOpenDelay, TweenManager.LoopMode.None, 100000, false, false, onFinishedCallback);
		}

        /// <summary>
        /// Toggles just the Graphic and ControlInput components on the given object if present. The
        /// GameObject itself stays active, and a missing component is skipped.
        /// </summary>
        public void ShowButton(GameObject button, bool activate)
        {
            Graphic btnGraphic = button.GetComponent<Graphic>();

            if (btnGraphic != null)
            {
                btnGraphic.enabled = activate;
            }

            ControlInput btnControllInput = button.GetComponent<ControlInput>();
            if (btnControllInput != null)
            {
                btnControllInput.enabled = activate;
            }
        }

        /// <summary>
        /// A null button is ignored. Otherwise any running color tween is stopped and a 0.1 s fade
        /// to the new state starts.
        /// </summary>
        public void AnimateButtonSelected(Graphic button, bool selected)
		{
			if (button == null)
				return;

			// Selecting fades from the unselected color to the selected color, and deselecting
			// runs the opposite way.
			Color ini = selected ? _upgradesButtonsUnselectedColor : _upgradesButtonsSelectedColor;
			Color end = !selected ? _upgradesButtonsUnselectedColor : _upgradesButtonsSelectedColor;

			TweenManager.Instance.TryStopColorCurve (button);
			TweenManager.Instance.NewColorCurve (button, ini, end, 0.1f, TweenManager.Easing.EaseInOutCubic);
        }		

		/// <summary>
		/// Shows the previous, current and next stage numbers on a 1-based scale built from the
		/// given index.
		/// </summary>
		public void UpdateBattleStage(int currentStage)
		{
			// Turns the index into a 1-based stage number. Input 0 becomes 1, so the labels read
			// "0", "1", "2".
			currentStage = currentStage + 1;
			
			// The left label is empty only when the input is -1 or lower. For example, input -1
			// becomes 0, which gives "", "0", "1".
			_progressLevel1.text = currentStage > 0 ? (currentStage-1).ToString() : String.Empty;
			_progressLevel2.text = (currentStage).ToString();
			_progressLevel3.text = (currentStage + 1).ToString();
		}

        /// <summary>
        /// Each flag maps to a fixed lock index (A→0, B→1, C→2), so BuildingCharactersLocks needs
        /// at least three entries when all flags are set.
        /// </summary>
        public void AnimateBuildingsUnlock(bool buildingA, bool buildingB, bool buildingC)
        {
            if(buildingA)
            {
                AnimateBuildingUnlock(BuildingCharactersLocks[0]);
            }
            if (buildingB)
            {
                AnimateBuildingUnlock(BuildingCharactersLocks[1]);
            }
            if (buildingC)
            {
                AnimateBuildingUnlock(BuildingCharactersLocks[2]);
            }
        }

        /// <summary>
        /// Shows the particle at full alpha, grows its scale and fades it out after their delays,
        /// and schedules the explosion separately.
        /// </summary>
        public void StartEvolutionAnimation()
        {
            _evolutionParticle.gameObject.SetActive(true);
            // Full alpha is restored first because a previous run ended with the particle faded to
            // 0.
            _evolutionParticle.color = new Color(_evolutionParticle.color.r, _evolutionParticle.color.g, _evolutionParticle.color.b, 1);
            
            TweenManager.Instance.TryStopPositionCurve(_evolutionParticle);
            // Reset to the start scale right away so the particle does not appear at its old end
            // scale during the 3 s delay before the scale tween starts.
            _evolutionParticle.transform.localScale = _evolutionParticleIniScale;

            TweenManager.Instance.NewScaleCurve(_evolutionParticle, _evolutionParticleIniScale, _evolutionParticleEndScale, _evolutionParticleDuration, TweenManager.Easing.EaseOutCubic, _evolutionParticleDelay);
            TweenManager.Instance.NewColorCurveAlpha(_evolutionParticle, 1, 0, _evolutionParticleAlphaDuration, TweenManager.Easing.EaseOutCubic, _evolutionParticleAlphaDelay);

            // Invoke finds the method by name through Unity's messaging, so renaming PlayExplosion
            // without updating this string makes the explosion never play.
            Invoke("PlayExplosion", _explosionDelay);
        }

        /// <summary>
        /// Only hides the particle. Any scale or alpha tweens, and a pending PlayExplosion invoke,
        /// are left as they are.
        /// </summary>
        public void StopEvolutionAnimation()
        {
            _evolutionParticle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the badge only when asked and the tutorial is DONE or in FREE_TIME. The count text
        /// is written either way.
        /// </summary>
        public void ActiveMerchantNotification(bool show, int numOffers)
        {
            _merchantNotificationGameObject.SetActive(show && ( UserManager.Instance.CurrentTutorial == User.TutorialState.DONE || UserManager.Instance.CurrentTutorial == User.TutorialState.FREE_TIME ));

            _merchantNotificationText.text = numOffers.ToString();
        }

        /// <summary>
        /// Scales the notification graphic uniformly between the hidden scale (y) and the shown
        /// scale (x). With animate false it snaps to the end scale.
        /// </summary>
        public void ShowMerchantNotification(bool activate, bool animate = false, float delay = 0)
        {
            float time = 0.3f;
            float ini = activate ? _merchantNotificationAnimationScale.y : _merchantNotificationAnimationScale.x;
            float end = activate ? _merchantNotificationAnimationScale.x : _merchantNotificationAnimationScale.y;

            TweenManager.Instance.TryStopPositionCurve(_merchantNotificationGraphic);

            if (animate)
            {
                
                TweenManager.Instance.NewScaleCurve(_merchantNotificationGraphic, new Vector3(ini, ini, ini), new Vector3(end, end, end), time, TweenManager.Easing.EaseInOutQuart, delay, TweenManager.LoopMode.None, 0f);
            }
            else
            {
                _merchantNotificationGraphic.rectTransform.localScale = new Vector3(end, end, end);
            }
        }

        #region Listeners
        /// <summary>
        /// Clears the foreground alpha at once, with no tween, when the prestige animation starts.
        /// </summary>
        private void OnPrestigeStartAnimHandler(object sender, EventArgs e)
        {
            _blockingForegroundGraphic.color = new Color(_blockingForegroundGraphic.color.r, _blockingForegroundGraphic.color.g, _blockingForegroundGraphic.color.b, 0);
        }

        /// <summary>
        /// Restores the alpha cached in Awake when the prestige animation ends, again without a
        /// tween.
        /// </summary>
        private void OnPrestigeEndAnimHandler(object sender, EventArgs e)
        {
            _blockingForegroundGraphic.color = new Color(_blockingForegroundGraphic.color.r, _blockingForegroundGraphic.color.g, _blockingForegroundGraphic.color.b, _blockingForegroundGraphicAlpha);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Makes the lock visible, then plays a short shake followed by a grow and fade, stopping
        /// earlier tweens first so repeated unlocks restart cleanly.
        /// </summary>
        private void AnimateBuildingUnlock(Image lockImage)
        {
            lockImage.gameObject.SetActive(true);

            TweenManager.Instance.TryStopRotationCurve(lockImage);
            TweenManager.Instance.TryStopScaleCurve(lockImage);
            TweenManager.Instance.TryStopColorCurve(lockImage);
            // Rocks the lock between 0 and 20 degrees on z every 0.08 s in ping-pong mode, with
            // 0.4 as the final argument.
            TweenManager.Instance.NewRotationCurve(lockImage, new Vector3(0, 0, 0), new Vector3(0, 0, 20), 0.08f, TweenManager.Easing.EaseInOutSine, 0, TweenManager.LoopMode.PingPong, 0.4f);
            // The scale-up to 1.5 and the fade to 0 both wait 0.4 s, so the lock shakes first and
            // then grows while disappearing.
            TweenManager.Instance.NewScaleCurve(lockImage, new Vector3(1, 1, 1), new Vector3(1.5f, 1.5f, 1.5f), 0.3f, TweenManager.Easing.EaseOutQuart, 0.4f);
            TweenManager.Instance.NewColorCurveAlpha(lockImage, 1, 0, 0.3f, TweenManager.Easing.EaseOutQuart, 0.4f);
        }

		/// <summary>
		/// Hides every QA and testing control. The alerts text stays visible and holds only the
		/// resource-reading error line when EconomyManager reports one.
		/// </summary>
		private void configureQAHUD(){
			_testingSkills.SetActive(false);
            _testingInfo.SetActive(false);
			_qaVersion.gameObject.SetActive(false);
			_qaOrbesBtt.gameObject.SetActive(false);
			_qaC2Btt.gameObject.SetActive(false);
			_qaC3Btt.gameObject.SetActive(false);
			_qaHeroBtt.gameObject.SetActive(false);
			_qaTutorialBtt.gameObject.SetActive(false);
			_qaTutorial2Btt.gameObject.SetActive(false);
			_qaAdsBtt.gameObject.SetActive(false);
            _qaSkillBtt.gameObject.SetActive(false);
            _qaInfoBtt.gameObject.SetActive(false);
            _qaCollecBtt.gameObject.SetActive(false);
            _qaStageBtt.gameObject.SetActive(false);

            // Cleared first so repeated Init calls do not stack duplicate alert lines.
            _qaAlerts.text = string.Empty;
            if (EconomyManager.Instance.ErrorReadingResources)
            {
                _qaAlerts.text += "ERROR READING RESOURCES!\n";
            }
        }

        /// <summary>
        /// Runs only through the Invoke in StartEvolutionAnimation. It activates the explosion
        /// object before playing it.
        /// </summary>
        private void PlayExplosion()
        {
            _explosion.gameObject.SetActive(true);
            // Rewind restarts the Animation from its first frame, so each evolution shows the full
            // explosion even if an earlier one was left mid-play.
            _explosion.Rewind();
            _explosion.Play();
        }
        #endregion
    }
}
