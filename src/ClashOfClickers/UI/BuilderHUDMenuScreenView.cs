using UnityEngine;
using UnityEngine.UI;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Controla toda la pantalla de los botones del builder HUD y sus menus 
    /// </summary>
    public class BuilderHUDMenuScreenView : ScreenView
    {
        #region External variables
        /// <summary>
        /// Container for the whole button bar; its anchored Y in Awake is the shown position.
        /// </summary>
        [SerializeField]
        private Graphic _buttonsGraphic;

        [Header("Control Inputs")]
        [SerializeField]
        private ControlInput _buttonPrestigeControlInput;
        [SerializeField]
        private ControlInput _buttonUpgradesControlInput;
        [SerializeField]
        private ControlInput _buttonShipControlInput;
        [SerializeField]
        private ControlInput _buttonHeroesControlInput;
        [SerializeField]
        private ControlInput _buttonShopControlInput;

		/// <summary>
		/// Taken from the control inputs in Awake; only the prestige button's colours are read.
		/// </summary>
		private Button _buttonPrestige;
		private Button _buttonUpgrades;
		private Button _buttonShip;
		private Button _buttonHeroes;
		private Button _buttonShop;
	
        private Image _imagePrestige;
        private Image _imageUpgrades;
        private Image _imageShip;
		private Image _imageHeroes;
		private Image _imageShop;

        [SerializeField]
        private Image _imagePrestigeIcon;
        [SerializeField]
        private Image _imageUpgradesIcon;
        [SerializeField]
        private Image _imageShipIcon;
		[SerializeField]
		private Image _imageHeroesIcon;
		[SerializeField]
		private Image _imageShopIcon;

        /// <summary>
        /// Both selection colours come from the prestige button's ColorBlock, so every button uses
        /// that one button's colours.
        /// </summary>
        private Color _buttonNormalColor;
        private Color _buttonPressedColor;

        [Header("Notifications")]
		[SerializeField]
		private Graphic[] _notificationButtonsGraphic;

        [Header("Locks")]
		[SerializeField]
		private Graphic[] _lockButtonsGraphic;
        
        private float _finalY;

        [Header("Texto provisional")]
        [SerializeField]
        private Text _lockText;
        #endregion

        #region External properties
        /// <summary> Control input del botón de prestigios </summary>
        public ControlInput ButtonPrestigeControlInput
        {
            get { return _buttonPrestigeControlInput; }
        }

        /// <summary> Control input del botón de mejoras </summary>
        public ControlInput ButtonUpgradesControlInput
        {
            get { return _buttonUpgradesControlInput; }
        }

        /// <summary> Control input del botón de ship upgrades </summary>
        public ControlInput ButtonShipControlInput
        {
            get { return _buttonShipControlInput; }
        }
        
        /// <summary> Control input del botón de héro </summary>
		public ControlInput ButtonHeroesControlInput
        {
            get { return _buttonHeroesControlInput; }
        }

		/// <summary> Control input del botón de tienda </summary>
		public ControlInput ButtonShopControlInput
		{
			get { return _buttonShopControlInput; }
		}

        /// <summary> El texto de provisional, solo para indicar que un menu no esta desbloqueado aún </summary>
        public Text LockText { get { return _lockText; } }
        #endregion

        #region Unity methods

        /// <summary>
        /// Metodo de Unity. Guardamos la posición final en Y de los bototones y los referenciamos
        /// </summary>
        public void Awake()
        {
            // Must run before any ShowButtons call, since every slide is measured from this Y.
            _finalY = _buttonsGraphic.rectTransform.anchoredPosition.y;

			// Referenciamos el componente button 
			_buttonPrestige = _buttonPrestigeControlInput.GetComponent<Button>();
			_buttonUpgrades = _buttonUpgradesControlInput.GetComponent<Button>();
			_buttonShip = _buttonShipControlInput.GetComponent<Button>();
			_buttonHeroes = _buttonHeroesControlInput.GetComponent<Button>();
			_buttonShop = _buttonShopControlInput.GetComponent<Button>();

			// Guardamos referencia a las imagenes
			_imagePrestige = _buttonPrestigeControlInput.GetComponent<Image>();
            _imageUpgrades = _buttonUpgradesControlInput.GetComponent<Image>();
            _imageShip = _buttonShipControlInput.GetComponent<Image>();
			_imageHeroes = _buttonHeroesControlInput.GetComponent<Image>();
			_imageShop = _buttonShopControlInput.GetComponent<Image>();

            // Nos guardamos la referencia del color normal y presionado
            _buttonNormalColor = _buttonPrestige.colors.normalColor;
            // Awake throws if the prestige control input has no Button component.
            _buttonPressedColor = _buttonPrestige.colors.pressedColor;
        }

		#endregion

		/// <summary>
		/// Hace la inicialización de la pantalla
		/// </summary>
		public void Init()
		{
            // Locks go first, though the notification badges also read the allow flags directly.
            SetupButtonsLocks();
            SetupButtonsNotifications();
			SetupButtonsColors();
		}

        #region External methods

        /// <summary>
        /// Muestra o esconde los botones
        /// </summary>
        public void ShowButtons(bool show, bool animate, float delay)
        {
            // Cogemos la posición buscada
            float x = _buttonsGraphic.rectTransform.anchoredPosition.x;
            float springTime = 0.3f;
            // Showing slides up from _finalY - 250 to _finalY, hiding slides back down, e.g. with
            // _finalY at 0 the hidden position is -250.
            float fromYAux = show ? _finalY - 250 : _finalY;
            // The end position of the tween is the opposite end from its start.
            float toYAux = show ? _finalY : _finalY - 250 ;

            // Hacemos la tween para subir el panel
            TweenManager.Instance.TryStopPositionCurve(_buttonsGraphic);

            if (animate)
            {
				TweenManager.Instance.NewPositionCurve(_buttonsGraphic, new Vector2(x, fromYAux), new Vector2(x, toYAux), springTime, TweenManager.Easing.EaseInOutQuart, delay);
            }
            else
            {
                // Without animation the bar snaps to where the tween would end.
                _buttonsGraphic.rectTransform.anchoredPosition = new Vector2(x, toYAux);
            }
        }

        /// <summary>
        /// Establece los candados de todos los botones
        /// </summary>
        public void SetupButtonsLocks()
        {
            // Runs over the flag array, not the graphics, so extra flags with no lock graphic are
            // ignored.
            for (int i = 0; i < UserManager.Instance.AllowBuilderMenu.Length; i++)
            {
                if(i < _lockButtonsGraphic.Length && _lockButtonsGraphic[i] != null)
                    _lockButtonsGraphic[i].gameObject.SetActive(!UserManager.Instance.AllowBuilderMenu[i]);
            }
        }

		/// <summary>
		/// Establece las notificaciones de todos los botones
		/// </summary>
		public void SetupButtonsNotifications()
		{
			for (int i = 0; i < UserManager.Instance.NotificationBuilderMenu.Length; i++)
			{
                // A badge only shows when the menu is also unlocked, so locked menus never show
                // one.
                if (i < _notificationButtonsGraphic.Length && _notificationButtonsGraphic[i] != null)
					_notificationButtonsGraphic[i].gameObject.SetActive(UserManager.Instance.NotificationBuilderMenu[i] && UserManager.Instance.AllowBuilderMenu[i]);
			}
		}

		/// <summary>
		/// Muestra los botones con el color pulsado o de reposo
		/// </summary>
		public void SetButtonPrestigeSelected(bool pressed)
        {
            if (pressed)
            {
                _imagePrestige.color = _buttonPressedColor;
                _imagePrestigeIcon.color = _buttonPressedColor;
            }
            else
            {
                _imagePrestige.color = _buttonNormalColor;
                _imagePrestigeIcon.color = _buttonNormalColor;
            }
        }

        /// <summary>
		/// Muestra los botones con el color pulsado o de reposo
		/// </summary>
		public void SetButtonUpgradesSelected(bool pressed)
        {
            if (pressed)
            {
                _imageUpgrades.color = _buttonPressedColor;
                _imageUpgradesIcon.color = _buttonPressedColor;
            }
            else
            {
                _imageUpgrades.color = _buttonNormalColor;
                _imageUpgradesIcon.color = _buttonNormalColor;
            }
        }

        /// <summary>
		/// Muestra los botones con el color pulsado o de reposo
		/// </summary>
		public void SetButtonShipSelected(bool pressed)
        {
            if (pressed)
            {
                _imageShip.color = _buttonPressedColor;
                _imageShipIcon.color = _buttonPressedColor;
            }
            else
            {
                _imageShip.color = _buttonNormalColor;
                _imageShipIcon.color = _buttonNormalColor;
            }
        }

		/// <summary>
		/// Muestra el botón de Héroe con el color pulsado o de reposo
		/// </summary>
		public void SetButtonHeroesSelected(bool pressed)
		{
			if (pressed)
			{
				_imageHeroes.color = _buttonPressedColor;
                _imageHeroesIcon.color = _buttonPressedColor;

			}
			else
			{
				_imageHeroes.color = _buttonNormalColor;
                _imageHeroesIcon.color = _buttonNormalColor;
            }
		}
		
		/// <summary>
		/// Muestra el botón de Tienda con el color pulsado o de reposo
		/// </summary>
		public void SetButtonShopSelected(bool pressed)
		{
			if (pressed)
			{
				_imageShop.color = _buttonPressedColor;
                _imageShopIcon.color = _buttonPressedColor;
			}
			else
			{
				_imageShop.color = _buttonNormalColor;
                _imageShopIcon.color = _buttonNormalColor;
            }
		}

        /// <summary>
        /// Every button starts unselected, matching the controller's reset of the open channel to
        /// 0.
        /// </summary>
        public void SetupButtonsColors()
        {
            SetButtonPrestigeSelected(false);
            SetButtonUpgradesSelected(false);
            SetButtonShipSelected(false);
            SetButtonHeroesSelected(false);
            SetButtonShopSelected(false);
        }
        #endregion
    }
}
