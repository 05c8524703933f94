/*
 * Drives the ship upgrade panel. Init fills the cost, stat and level labels from the economy and
 * user managers. It also shows a lock over each building slot the user is not yet allowed.
 * ChangeShipPanelToEvolve and ChangeShipPanelToNormal switch the same widgets between two looks.
 * They are mirror images, so whichever one ran last decides what is shown, and Init leaves these
 * visuals alone. The properties expose the serialized widgets for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using ClashOfClickers.Managers;
using ClashOfClickers.Documents;
using Facebook.Unity;

namespace ClashOfClickers.UI
{
	public class BuilderShipUpgradesScreenView : ScreenView
	{
		#region Serialized fields

		[SerializeField]
		private Graphic _panel = null;
		[SerializeField]
		private ControlInput _closeButtonControlInput = null;
		/// <summary>
		/// _outsidePosition and _insidePosition are only stored and exposed here; no method in this
		/// class moves the panel between them.
		/// </summary>
		[SerializeField]
		private Vector3 _outsidePosition = Vector3.zero;
		[SerializeField]
		private Vector3 _insidePosition = Vector3.zero;
		[SerializeField]
		private ControlInput _buttonUpgrade = null;
		[SerializeField]
		private Image _buttonUpgradeImage = null;
		[SerializeField]
		private Button _buttonUpgradeButton = null;
		/// <summary>
		/// These two sprites are only exposed as properties; the evolve switch below uses
		/// _spriteButtonEvolve and _spriteButtonNoEvolve instead.
		/// </summary>
		[SerializeField]
		private Sprite _buttonLevelUpSprite = null;
		[SerializeField]
		private Sprite _buttonEvolveSprite = null;
		[SerializeField]
		private Text _buttonTypeText = null;
		[SerializeField]
		private Text _costUpgrade = null;
		[SerializeField]
		private Text _buttonRewardText = null;
		[Header("Stats")]
		[SerializeField]
		private Text _baseStrength = null;
		[SerializeField]
		private Text _baseHealth = null;
		[SerializeField]
		private Text _costUnitText = null;
		[SerializeField]
		private Text _shipLevel = null;
		[Header("Units"), SerializeField]
		private Text _unitALevel = null;
		[SerializeField]
		private Text _unitBLevel = null;
		[SerializeField]
		private Text _unitCLevel = null;
		/// <summary>
		/// These markers are active only while the panel is in evolve mode.
		/// </summary>
		[SerializeField]
		private GameObject _newALevel = null;
		[SerializeField]
		private GameObject _newBLevel = null;
		[SerializeField]
		private GameObject _newCLevel = null;
		[Header("Sprites para el boton evolve"), SerializeField]
		private Sprite _spriteButtonNoEvolve = null;
		[SerializeField]
		private Sprite _spriteButtonEvolve = null;
		/// <summary>
		/// The two arrays are indexed together: entry i of the evolve array replaces entry i of the
		/// no-evolve array. The evolve array must therefore hold at least as many entries as the
		/// no-evolve one.
		/// </summary>
		[Header("Grafico de fondo de los personajes"), SerializeField]
		private Image[] _backgroundCharacterNoEvolve = null;
		[SerializeField]
		private Image[] _backgroundCharacterEvolve = null;
		/// <summary>
		/// The button colors go to the normal, highlighted and pressed states. The text colors go
		/// to the type and reward labels, and the cost colors go to _costUpgrade.
		/// </summary>
		[Header("Colores para el boton"), SerializeField]
		private Color _colorButtonNoEvolve = Color.white;
		[SerializeField]
		private Color _colorButtonEvolve = Color.white;
		[SerializeField]
		private Color _colorTextButtonNoEvolve = Color.white;
		[SerializeField]
		private Color _colorTextButtonEvolve = Color.white;
		[SerializeField]
		private Color _colorTextCostNoEvolve = Color.white;
		[SerializeField]
		private Color _colorTextCostEvolve = Color.white;
		/// <summary>
		/// Locks 1 to 3 are shown or hidden from AllowBuildings entries 0 to 2 in Init.
		/// </summary>
		[Header("Lock"), SerializeField]
		private GameObject _lockGameObject1 = null;
		[SerializeField]
		private GameObject _lockGameObject2 = null;
		[SerializeField]
		private GameObject _lockGameObject3 = null;

		#endregion



		#region Properties

		public Graphic Panel { get { return _panel; } }
		public ControlInput CloseButtonControlInput { get { return _closeButtonControlInput; } }
		public Vector3 OutsidePosition { get { return _outsidePosition; } }
		public Vector3 InsidePosition { get { return _insidePosition; } }
		public ControlInput ButtonUpgrade { get { return _buttonUpgrade; } }
		public Text CostUpgrade { get { return _costUpgrade; } }
		public Text BaseStrength { get { return _baseStrength; } }
		public Text BaseHealth { get { return _baseHealth; } }
		public Text CostUnitText { get { return _costUnitText; } }
		public Text ShipLevel { get { return _shipLevel; } }
		public Text UnitALevel { get { return _unitALevel; } }
		public Text UnitBLevel { get { return _unitBLevel; } }
		public Text UnitCLevel { get { return _unitCLevel; } }
		public GameObject NewALevel { get { return _newALevel; } }
		public GameObject NewBLevel { get { return _newBLevel; } }
		public GameObject NewCLevel { get { return _newCLevel; } }

		public Image ButtonUpgradeImage { get { return _buttonUpgradeImage; } }
		public Button ButtonUpgradeButton { get { return _buttonUpgradeButton; } }
		public Sprite ButtonLevelUpSprite { get { return _buttonLevelUpSprite; } }
		public Sprite ButtonEvolveSprite { get { return _buttonEvolveSprite; } }
		public Text ButtonTypeText { get { return _buttonTypeText; } }
		public Text ButtonRewardText { get { return _buttonRewardText; } }
		#endregion

		#region Public methods

		public void Init()
		{
			_costUpgrade.text = Singleton<EconomyManager>.Instance.GetShipCostAtNextLevel().ToPrettyString();
			// Stats for the ally warrior at the user's current unit level; its damage and health
			// fill the strength and health labels.
			DocUnitStats stats = Singleton<EconomyManager>.Instance.GetWarriorStats(Singleton<UserManager>.Instance.UnitLevel, typeof(WarriorAlly));

			_baseStrength.text = stats.BigDamage.ToPrettyString();
			_baseHealth.text = stats.BigHp.ToPrettyString();
			_costUnitText.text = Singleton<EconomyManager>.Instance.GetBuildingCostAtCurrentLevel(true).ToPrettyString();
			// Levels are stored from zero and shown from one, so CurrentLevel 0 displays "1".
			_shipLevel.text = (Singleton<UserManager>.Instance.Ship.CurrentLevel + 1).ToString();
			// All three unit labels get identical text, built from the single UnitLevel. For
			// example, UnitLevel 4 shows the SHIP_LEVEL label followed by " 5".
			_unitALevel.text = Singleton<TextsInGameData>.Instance.SHIP_LEVEL + " " + (Singleton<UserManager>.Instance.UnitLevel + 1).ToString();
			_unitBLevel.text = Singleton<TextsInGameData>.Instance.SHIP_LEVEL + " " + (Singleton<UserManager>.Instance.UnitLevel + 1).ToString();
			_unitCLevel.text = Singleton<TextsInGameData>.Instance.SHIP_LEVEL + " " + (Singleton<UserManager>.Instance.UnitLevel + 1).ToString();

			// The flags are negated because a lock is shown when its building is not allowed. For
			// example, AllowBuildings {true, false, false} shows locks 2 and 3 only.
			// AllowBuildings needs at least three entries.
			SetupLocks(!Singleton<UserManager>.Instance.AllowBuildings [0], !Singleton<UserManager>.Instance.AllowBuildings [1], !Singleton<UserManager>.Instance.AllowBuildings [2]);
		}

		public void ChangeShipPanelToEvolve()
		{
			_newALevel.SetActive(true);
			_newBLevel.SetActive(true);
			_newCLevel.SetActive(true);
			// The loop bound comes from the no-evolve array, but both arrays are read with the
			// same index.
			for (int i = 0; i < _backgroundCharacterNoEvolve.Length; i++)
			{
				_backgroundCharacterEvolve[i].enabled = true;
				_backgroundCharacterNoEvolve[i].enabled = false;
			}
			//cambia grafico boton
			_buttonUpgradeImage.sprite = _spriteButtonEvolve;
			// ColorBlock is a struct, so the copy is edited and assigned back; editing colorblock
			// alone would leave the button unchanged. The disabled color keeps whatever was
			// configured.
			ColorBlock colorblock = _buttonUpgradeButton.colors;
			colorblock.normalColor = _colorButtonEvolve;
			colorblock.highlightedColor = _colorButtonEvolve;
			colorblock.pressedColor = _colorButtonEvolve;
			_buttonUpgradeButton.colors = colorblock;

			// The three text colors switch with the button, so the cost and both labels match the
			// current mode.
			_costUpgrade.color = _colorTextCostEvolve;
			_buttonTypeText.color = _colorTextButtonEvolve;
			_buttonRewardText.color = _colorTextButtonEvolve;
		}

		public void ChangeShipPanelToNormal()
		{
			// This reverses ChangeShipPanelToEvolve step for step. A widget added to one method
			// must be added to the other, or it keeps the look of the last mode.
			_newALevel.SetActive(false);
			_newBLevel.SetActive(false);
			_newCLevel.SetActive(false);

			for (int i = 0; i < _backgroundCharacterNoEvolve.Length; i++)
			{
				_backgroundCharacterEvolve[i].enabled = false;
				_backgroundCharacterNoEvolve[i].enabled = true;
			}
			//regresa grafico boton
			_buttonUpgradeImage.sprite = _spriteButtonNoEvolve;
			// Same copy, edit and assign-back of the struct as in the evolve switch.
			ColorBlock colorblock = _buttonUpgradeButton.colors;
			colorblock.normalColor = _colorButtonNoEvolve;
			colorblock.highlightedColor = _colorButtonNoEvolve;
			colorblock.pressedColor = _colorButtonNoEvolve;
			_buttonUpgradeButton.colors = colorblock;

			_costUpgrade.color = _colorTextCostNoEvolve;
			_buttonTypeText.color = _colorTextButtonNoEvolve;
			_buttonRewardText.color = _colorTextButtonNoEvolve;

		}

		/// <summary>
		/// A true flag shows its lock overlay and false hides it; Init passes the negated
		/// AllowBuildings entries.
		/// </summary>
		public void SetupLocks(bool lock1,bool lock2,bool lock3)
		{
			_lockGameObject1.SetActive(lock1);
			_lockGameObject2.SetActive(lock2);
			_lockGameObject3.SetActive(lock3);
		}
		#endregion
	}

		
}
