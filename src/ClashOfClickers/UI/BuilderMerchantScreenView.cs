/*
 * Holds the inspector references for the merchant screen, plus the free and occupied row pools
 * that the controller moves rows between. InstantiateMerchantRowPrefabs replaces both pools with
 * empty lists and creates _maximumNumberOfferings rows under _rootForMerchantRows, each set to the
 * hidden state.
 */
using System.Collections.Generic;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
	public class BuilderMerchantScreenView : ScreenView
	{
		/// <summary>
		/// Number of row instances created by InstantiateMerchantRowPrefabs.
		/// </summary>
		[SerializeField]
		private int _maximumNumberOfferings;
		private int _currentNumberOfferings;

		[SerializeField]
		private MerchantRowControl _merchantRowPrefab;
		[SerializeField]
		private Transform _rootForMerchantRows;

		/// <summary>
		/// Indexed by an offering's OfferKind to choose its row icon.
		/// </summary>
		[SerializeField]
		private Sprite[] _merchantIconsSprites;
		/// <summary>
		/// Rows ready for a new offer; the controller takes index 0 first.
		/// </summary>
		[SerializeField]
		private List<MerchantRowControl> _merchantAvaliableRowsList;
		[SerializeField]
		private List<MerchantRowControl> _merchantOccupiedRowsList;

		[SerializeField]
		private ControlInput _closeButton;

		[Header("Reward screen")]
		[SerializeField]
		private GameObject _rewardObject;
		[SerializeField]
		private ControlInput _rewardControlInput;

		[SerializeField]
		private Image _chest;
		[SerializeField]
		private ControlInput _reward2xButton;

		/// <summary>
		/// Index 0 is the closed chest and index 1 the opened chest.
		/// </summary>
		[SerializeField]
		private Sprite[] _spritesChest;
		[SerializeField]
		private GameObject _tapToOpen;
		[SerializeField]
		private GameObject _screenFlash;

		[Header("Reward description")]
		[SerializeField]
		private GameObject _rewardDescription;
		[SerializeField]
		private Text _rewardDescriptionText;
		[SerializeField]
		private Image _rewardDescriptionIcon;
		[SerializeField]
		private Text _rewardDescriptionValue;

		public Sprite[] MerchantIconsSprite
		{
			get { return _merchantIconsSprites; }
		}

		public List<MerchantRowControl> MerchantAvaliableRowsList
		{
			get { return _merchantAvaliableRowsList; }
		}

		public List<MerchantRowControl> MerchantOccupiedRowsList
		{
			get { return _merchantOccupiedRowsList; }
		}

		public ControlInput RewardControlInput
		{
			get { return _rewardControlInput; }
		}

		public GameObject RewardObject
		{
			get { return _rewardObject; }
		}

		public ControlInput CloseButton
		{
			get { return _closeButton; }
		}

		public Image Chest
		{
			get { return _chest; }
		}

		public Sprite[] SpritesChest
		{
			get { return _spritesChest; }
		}

		public ControlInput Reward2xButton
		{
			get { return _reward2xButton; }
		}

		public GameObject RewardDescription
		{
			get { return _rewardDescription; }
		}

		public Text RewardDescriptionText
		{
			get { return _rewardDescriptionText; }
		}

		public Image RewardDescriptionIcon
		{
			get { return _rewardDescriptionIcon; }
		}

		public Text RewardDescriptionValue
		{
			get { return _rewardDescriptionValue; }
		}

		public GameObject TapToOpenObject
		{
			get { return _tapToOpen; }
		}

		public GameObject ScreenFlash
		{
			get { return _screenFlash; }
		}

		public void Init()
		{
		}

		public void InstantiateMerchantRowPrefabs()
		{
			_merchantAvaliableRowsList = new List<MerchantRowControl>();
			_merchantOccupiedRowsList = new List<MerchantRowControl>();
			// With _maximumNumberOfferings at 0 no rows are created, and both pools stay empty.
			for (int i = 0; i < _maximumNumberOfferings; i++)
			{
				MerchantRowControl MC = Instantiate(_merchantRowPrefab);
				// Passing false keeps the prefab's local layout values under the new parent
				// instead of its world position.
				MC.transform.SetParent(_rootForMerchantRows, false);
				// Reads the hide state through the static controller, so ScreenManager must
				// already resolve BuilderMerchantScreenController when this runs.
				MC.ConfigMerchantRow(BuilderMerchantScreenController.ScreenController.ROW_STATE_HIDE, null, null, null, null, null, null, null);
			}
		}
	}
}
