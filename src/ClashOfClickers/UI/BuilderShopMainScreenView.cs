/*
 * Builds and switches the three shop pages. Init hides every page and creates one gacha row and
 * one item row per entry the EconomyManager reports. It then configures the fixed gem rows and
 * opens the gacha page. Page changes go through ChangeToShopPage, which hides the current page and
 * notifies GameBuilderManager, then SetShopPage shows and refreshes the new one. _currentShopPage
 * is the only record of which page is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TaldeNor.UI;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;

namespace ClashOfClickers.UI
{

	public class BuilderShopMainScreenView : ScreenView
	{
		#region Constants

		/// <summary>
		/// Must equal the number of ShopPages values. _pageGameObjects and _pageSelectButtons are
		/// indexed by the enum cast to int, so each needs at least this many entries.
		/// </summary>
		public const int NumShopPages = 3;

		/// <summary>
		/// The values double as array indexes, so their order must match the serialized page and
		/// button arrays.
		/// </summary>
		public enum ShopPages
		{
			PAGE_GACHA = 0,
			PAGE_ITEMS = 1,
			PAGE_GEMS = 2
		}

		#endregion
	
		#region Serialized fields

		[Header("General")]
		[SerializeField]
		private CocButton _closeButton = null;
		[SerializeField]
		private CocButton[] _pageSelectButtons = null;
		[SerializeField]
		private GameObject[] _pageGameObjects = null;

		[Header("Gacha")]
		[SerializeField]
		private RectTransform _gachaPanelContentTransform = null;
		[SerializeField]
		private ShopGachaRowControl _gachaShopRowPrefab = null;
		[SerializeField]
		private GameObject _gachaNotificationIcon = null;

		[Header("Items")]
		[SerializeField]
		private Transform _itemsPanelContentTransform = null;
		[SerializeField]
		private ShopItemsRowControl _shopItemsRowPrefab = null;
		[SerializeField]
		private GameObject _itemNotificationIcon = null;

		[Header("Gems")]
		[SerializeField]
		private ShopGemsRowControl[] _shopGemsRowControls = null;
		[SerializeField]
		private GameObject _gemsNotificationIcon = null;

		#endregion

		#region Private variables

		/// <summary>
		/// Filled by the instantiate methods in Init. Refresh and the notification methods index
		/// these lists, so they are null until Init has run.
		/// </summary>
		private List<ShopGachaRowControl> _shopGachaRows = null;
		private List<ShopItemsRowControl> _shopItemsRows = null;
		private ShopPages _currentShopPage = ShopPages.PAGE_GACHA;

		#endregion

		#region Properties

		public CocButton CloseButton { get { return _closeButton; } }
		public CocButton[] PageSelectButtons { get { return _pageSelectButtons; } }
		public Transform GachaPanelContentTransform { get { return _gachaPanelContentTransform; } }
		public ShopPages CurrentShopPage { get { return _currentShopPage; } }

		#endregion

		#region Public methods

		public void Init()
		{
			// Every page starts hidden because SetShopPage never hides anything; this way only the
			// chosen page ends up visible.
			for(int i = 0; i < NumShopPages; i++)
			{
				_pageGameObjects[i].SetActive(false);
				_pageSelectButtons[i].SetState(CocButton.State.ON);
			}

			InstantiateGachaPrefabs();
			InstantiateItemsPrefabs();
			ConfigureGemDeals();

			SetShopPage(ShopPages.PAGE_GACHA);
		}

		/// <summary>
		/// PAGE_GEMS has no case in RefreshPage, so its call changes nothing.
		/// </summary>
		public void Refresh()
		{
			RefreshPage(ShopPages.PAGE_GACHA);
			RefreshPage(ShopPages.PAGE_ITEMS);
			RefreshPage(ShopPages.PAGE_GEMS);
		}

		public void EnableGachaNotification(int gachaIndex, bool enabled)
		{
			// One tab icon is shared by all rows and follows the latest call. Enabling row 0 and
			// then disabling row 1 hides the tab icon while row 0 still shows its badge.
			// gachaIndex must be below the row count.
			_gachaNotificationIcon.SetActive(enabled);
			_shopGachaRows[gachaIndex].EnableNotification(enabled);
		}

		public void EnableItemNotification(int itemIndex, bool enabled)
		{
			_itemNotificationIcon.SetActive(enabled);
			_shopItemsRows[itemIndex].EnableNotification(enabled);
		}

		public void EnableGemsNotification(bool enabled)
		{
			_gemsNotificationIcon.SetActive(enabled);
		}

		/// <summary>
		/// Shows and refreshes a page without hiding the previous one; ChangeToShopPage does the
		/// hiding beforehand.
		/// </summary>
		public void SetShopPage(ShopPages shopPage)
		{
			_currentShopPage = shopPage;
			_pageGameObjects[(int)_currentShopPage].SetActive(true);
			_pageSelectButtons[(int)_currentShopPage].SetState(CocButton.State.ON);

			RefreshPage(shopPage);
		}

		public void ChangeToShopPage(ShopPages shopPage)
		{
			// GameBuilderManager hears about the page being left before it is hidden. Choosing the
			// current page again hides and reshows it, so it is still refreshed.
			Singleton<GameBuilderManager>.Instance.NotifyOnCloseShopPage(_currentShopPage);
			_pageGameObjects[(int)_currentShopPage].SetActive(false);
			_pageSelectButtons[(int)_currentShopPage].SetState(CocButton.State.ON);

			SetShopPage(shopPage);

			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu, false);
		}

		public void ResetGachaScrollPosition()
		{
			// A zero anchored position puts the content back at its anchor, the start of the
			// scroll.
			_gachaPanelContentTransform.anchoredPosition = Vector2.zero;
		}

		#endregion

		#region Private methods

		private void Update()
		{
		}

		private void InstantiateGachaPrefabs()
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed during the
			// loop and forward indexing reaches every old row. The old rows sit beside the new
			// ones until then.
			for(int i = 0; i < _gachaPanelContentTransform.childCount; i++)
			{
				Destroy(_gachaPanelContentTransform.GetChild(i).gameObject);
			}

			_shopGachaRows = new List<ShopGachaRowControl>();

			int gachaCount = Singleton<EconomyManager>.Instance.GetGachasCount();

			for(int i = 0; i < gachaCount; i++)
			{
				Documents.DocGacha docGacha = Singleton<EconomyManager>.Instance.GetGacha(i);

				ShopGachaRowControl gachaRowControl = Instantiate(_gachaShopRowPrefab);
				// Passing false keeps the prefab's local layout values instead of its world
				// position when it is reparented under the scroll content.
				gachaRowControl.transform.SetParent(_gachaPanelContentTransform, false);
				// Gacha rows are configured by gacha id, while the item rows below receive the
				// whole document.
				gachaRowControl.Configure(docGacha.GachaId);

				_shopGachaRows.Add(gachaRowControl);
			}
		}

		private void InstantiateItemsPrefabs()
		{
			for(int i = 0; i < _itemsPanelContentTransform.childCount; i++)
			{
				Destroy(_itemsPanelContentTransform.GetChild(i).gameObject);
			}

			_shopItemsRows = new List<ShopItemsRowControl>();

			int itemsCount = Singleton<EconomyManager>.Instance.GetShopItemsCount();

			for(int i = 0; i < itemsCount; i++)
			{
				Documents.DocShopItems docShopItems = Singleton<EconomyManager>.Instance.GetShopItems(i);

				ShopItemsRowControl shopItemsRowControl = Instantiate(_shopItemsRowPrefab);
				shopItemsRowControl.transform.SetParent(_itemsPanelContentTransform, false);
				shopItemsRowControl.ConfigShopItems(docShopItems);

				_shopItemsRows.Add(shopItemsRowControl);
			}
		}
		private void ConfigureGemDeals()
		{
			int gemsCount = _shopGemsRowControls.Length;
			for(int i = 0; i < gemsCount; i++)
			{
				// Deal i from the economy goes to row i, so the economy must offer at least as
				// many deals as there are rows.
				_shopGemsRowControls[i].Configure(Singleton<EconomyManager>.Instance.GetShopGems(i));
			}
		}

		private void RefreshPage(ShopPages shopPage)
		{
			switch(shopPage)
			{
				case ShopPages.PAGE_GACHA:
				{
					for(int i = 0; i < _shopGachaRows.Count; i++)
					{
						_shopGachaRows[i].Refresh();
					}

					// Every gacha refresh scrolls the list back to its start, including those run
					// on activation and on a language change.
					ResetGachaScrollPosition();

					break;
				}
				case ShopPages.PAGE_ITEMS:
				{
					for(int i = 0; i < _shopItemsRows.Count; i++)
					{
						_shopItemsRows[i].Refresh();
					}
					break;
				}
			}
		}

		#endregion
	}

}
