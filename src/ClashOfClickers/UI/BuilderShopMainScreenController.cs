/*
 * Controls the builder shop screen, whose view holds gacha, items and gems pages. OnScreenLoaded
 * builds the view once, and OnScreenActivate refreshes it and logs the visit. OnControlsActivate
 * hooks or unhooks the close button, the three page buttons and the localization event, so clicks
 * reach the view only while controls are enabled. The public Open and Enable methods let other
 * code switch pages or toggle notification icons, passing straight through to the view.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using Reports;
using TaldeNor.Audio;

namespace ClashOfClickers.UI
{
	public class BuilderShopMainScreenController : ScreenController
	{
		BuilderShopMainScreenView _builderShopMainScreenView = null;
		ScreenTransitionHorizontal _transitionIn = null;
		ScreenTransitionHorizontal _transitionOut = null;

		public override string SceneName { get { return "SCR_BuilderShopMain"; } }
		public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

		#region Properties

		/// <summary>
		/// Looks the screen up through ScreenManager on every access instead of caching it.
		/// </summary>
		public static BuilderShopMainScreenController ScreenController { get { return Singleton<ScreenManager>.Instance.GetScreen<BuilderShopMainScreenController>(); } }
		public int LastSelectedGachaIndex { get; set; }
		public bool LastSelectedGachaIsMultiple { get; set; }

		#endregion

		#region Public methods

		public override void OnScreenLoaded()
		{
			base.OnScreenLoaded();

			// The screen's view must be a BuilderShopMainScreenView; the as cast yields null
			// otherwise, and Init would then throw. The Enable methods below wait on this
			// assignment in their null checks.
			_builderShopMainScreenView = _screenView as BuilderShopMainScreenView;
			_builderShopMainScreenView.Init();
		}

		public override void OnScreenClose()
		{
		}

		public override void OnScreenDestroy()
		{
		}

		public override void OnScreenActivate()
		{
			// Refreshes every page on each activation, which also scrolls the gacha list back to
			// its start.
			Refresh();

			// The transitions are rebuilt from the current Screen.width on each activation, so a
			// changed width is picked up. The in transition gets the negative width and the out
			// transition the positive one.
			_transitionIn = new ScreenTransitionHorizontal(-Screen.width);
			_transitionOut = new ScreenTransitionHorizontal(Screen.width);

			Singleton<AnalyticsManager>.Instance.SendScreen("MenuShopMain");
			BreadCrumbsReport.Log("MenuShopMain");
			Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter, 1f, 0f, 1f);
		}

		public override void OnScreenDeactivate()
		{
		}

		public override void OnControlsActivate(bool isEnable)
		{
			base.OnControlsActivate(isEnable);

			// Each handler is removed before being added. Removing an unattached handler does
			// nothing in C#, and this keeps two true calls in a row from firing a handler twice
			// per click.
			if(isEnable)
			{
				_builderShopMainScreenView.CloseButton.ControlInput.OnInputClickEvent -= OnCloseButtonClick;
				_builderShopMainScreenView.CloseButton.ControlInput.OnInputClickEvent += OnCloseButtonClick;
				// Button indexes 0, 1 and 2 match the ShopPages values GACHA, ITEMS and GEMS.
				_builderShopMainScreenView.PageSelectButtons[0].ControlInput.OnInputClickEvent -= OnPageButtonGachaClick;
				_builderShopMainScreenView.PageSelectButtons[0].ControlInput.OnInputClickEvent += OnPageButtonGachaClick;
				_builderShopMainScreenView.PageSelectButtons[1].ControlInput.OnInputClickEvent -= OnPageButtonItemsClick;
				_builderShopMainScreenView.PageSelectButtons[1].ControlInput.OnInputClickEvent += OnPageButtonItemsClick;
				_builderShopMainScreenView.PageSelectButtons[2].ControlInput.OnInputClickEvent -= OnPageButtonGemsClick;
				_builderShopMainScreenView.PageSelectButtons[2].ControlInput.OnInputClickEvent += OnPageButtonGemsClick;

				// While controls are on, a language change refreshes the view so its rows can pick
				// up the new texts.
				I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
				I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;
			}
			else
			{
				_builderShopMainScreenView.CloseButton.ControlInput.OnInputClickEvent -= OnCloseButtonClick;
				_builderShopMainScreenView.PageSelectButtons[0].ControlInput.OnInputClickEvent -= OnPageButtonGachaClick;
				_builderShopMainScreenView.PageSelectButtons[1].ControlInput.OnInputClickEvent -= OnPageButtonItemsClick;
				_builderShopMainScreenView.PageSelectButtons[2].ControlInput.OnInputClickEvent -= OnPageButtonGemsClick;

				I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
			}
		}

		public void Refresh()
		{
			_builderShopMainScreenView.Refresh();
		}

		#endregion

		#region Base class

		public override void OnTransitionEnd(bool isTransitionIn)
		{
		}

		#endregion

		#region Custom methods

		public void OpenGems()
		{
			// The Open methods play the orbs sound on top of the select sound that
			// ChangeToShopPage plays itself. The page button handlers below get only the select
			// sound.
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);

			_builderShopMainScreenView.ChangeToShopPage(BuilderShopMainScreenView.ShopPages.PAGE_GEMS);
		}

		public void OpenItems()
		{
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);

			_builderShopMainScreenView.ChangeToShopPage(BuilderShopMainScreenView.ShopPages.PAGE_ITEMS);
		}

		public void OpenGacha()
		{
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);

			_builderShopMainScreenView.ChangeToShopPage(BuilderShopMainScreenView.ShopPages.PAGE_GACHA);
		}

		public void EnableGachaNotificationIcon(int gachaIndex, bool enabled)
		{
			// The view is set only in OnScreenLoaded, so calls made before loading are ignored
			// instead of throwing.
			if(_builderShopMainScreenView != null)
			{
				_builderShopMainScreenView.EnableGachaNotification(gachaIndex, enabled);
			}
		}

		public void EnableItemNotificationIcon(int itemIndex, bool enabled)
		{
			if(_builderShopMainScreenView != null)
			{
				_builderShopMainScreenView.EnableItemNotification(itemIndex, enabled);
			}
		}

		public void EnableGemsNotificationIcon(bool enabled)
		{
			if(_builderShopMainScreenView != null)
			{
				_builderShopMainScreenView.EnableGemsNotification(enabled);
			}
		}

		#endregion

		#region Private methods

		private void OnCloseButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose, false);
			// Closing goes through the HUD menu controller rather than through this screen.
			BuilderHUDMenuScreenController.ScreenController.CloseOpenMenu(true);
		}

		private void OnPageButtonGachaClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			_builderShopMainScreenView.ChangeToShopPage(BuilderShopMainScreenView.ShopPages.PAGE_GACHA);
		}

		private void OnPageButtonItemsClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			_builderShopMainScreenView.ChangeToShopPage(BuilderShopMainScreenView.ShopPages.PAGE_ITEMS);
		}

		private void OnPageButtonGemsClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			_builderShopMainScreenView.ChangeToShopPage(BuilderShopMainScreenView.ShopPages.PAGE_GEMS);
		}

		private void OnLocalize()
		{
			// This refresh reaches the gacha and item rows; the gem rows are configured only once,
			// in Init.
			_builderShopMainScreenView.Refresh();
		}

		#endregion
	}

}
