/*
 * Drives the upgrades panel. When the screen loads, it takes its view, hides the detail panel and
 * builds the upgrade rows, passing its buy and info handlers to them. Each time the screen becomes
 * active it sends an analytics screen event, logs a breadcrumb, refreshes the rows and plays the
 * enter sound. `OnControlsActivate` attaches or detaches the close button and the economy events.
 * While attached, any change to the first currency or any discovery of an upgrade refreshes every
 * row.
 */
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using Reports;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
	/// <summary>
	/// Controls all of the logic for the BuilderPanelUpgradesScreen.
	/// </summary>
	public class BuilderPanelUpgradesScreenController : ScreenController {
		/// <summary>
		/// Set in `OnScreenLoaded`; every later handler relies on it.
		/// </summary>
		private BuilderPanelUpgradesScreenView _builderPanelUpgradesScreenView;
		public override string SceneName { get { return "SCR_BuilderPanelUpgrades"; } }
		/// <summary>
		/// The screen is kept alive, so the rows built on load are reused on every later
		/// activation.
		/// </summary>
		public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

		/// <summary>
		/// Shortcut to this screen's instance through the `ScreenManager`.
		/// </summary>
		public static BuilderPanelUpgradesScreenController ScreenController {
			get { return ScreenManager.Instance.GetScreen<BuilderPanelUpgradesScreenController>(); }
		}

		/// <summary>
		/// `Init` runs first so the detail panel starts hidden before any row can open it.
		/// </summary>
		public override void OnScreenLoaded() {
			base.OnScreenLoaded();

			_builderPanelUpgradesScreenView = _screenView as BuilderPanelUpgradesScreenView;
			_builderPanelUpgradesScreenView.Init();
			_builderPanelUpgradesScreenView.InstantiateUpgradeRowPrefabs(OnBuyButtonClick,OnInfoButtonClick);
		}

		public override void OnScreenClose() {
		}

		public override void OnScreenDestroy() {
		}

		/// <summary>
		/// Rows are refreshed on every activation so they match the economy state even if events
		/// were missed while the screen was inactive.
		/// </summary>
		public override void OnScreenActivate() {
			AnalyticsManager.Instance.SendScreen("MenuUpgrades", true);
			BreadCrumbsReport.Log("MenuUpgrades");
			_builderPanelUpgradesScreenView.UpdateUpgradesRows();
            TaldeNor.Audio.AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter);
        }

		public override void OnScreenDeactivate() {
		}

		public override void OnControlsActivate(bool isEnable) {
			base.OnControlsActivate(isEnable);

            // Each handler is removed before it is added, so calling this twice with true still
            // leaves only one subscription.
            if (isEnable) {
                _builderPanelUpgradesScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderPanelUpgradesScreenView.CloseButtonControlInput.OnInputClickEvent += OnCloseButtonClick;
                EconomyManager.Instance.OnC1EconomyChange -= OnEconomyC1ChangeHandler;
                EconomyManager.Instance.OnC1EconomyChange += OnEconomyC1ChangeHandler;
                EconomyManager.Instance.OnUpgradeDiscovery -= OnUpgradeDiscoveryHandler;
                EconomyManager.Instance.OnUpgradeDiscovery += OnUpgradeDiscoveryHandler;
            } else {
                _builderPanelUpgradesScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                EconomyManager.Instance.OnC1EconomyChange -= OnEconomyC1ChangeHandler;
                EconomyManager.Instance.OnUpgradeDiscovery -= OnUpgradeDiscoveryHandler;
                // The detail panel is closed when controls go off, so it does not stay open after
                // the screen stops taking input.
                _builderPanelUpgradesScreenView.CloseUpgradePanel();
            }
		}

        #region INPUT_CALLBACK_METHODS
        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData) {
            TaldeNor.Audio.AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose, false);
			ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>().CloseOpenMenu(true);
		}

		private void OnBuyButtonClick(int upgradeIndex) {
			// Clicks are ignored while the `ScreenManager` is in a transition or loading state.
			if (!TaldeNor.DesignPatterns.Singleton<TaldeNor.UI.ScreenManager>.Instance.IsInTransitionOrLoadingState()) {
                // A successful buy plays that row's success effect; a refused buy plays the
                // disabled-button sound instead.
                if (EconomyManager.Instance.TryToBuyUpgradeLevelUpOrEvolve(upgradeIndex)) {
                    _builderPanelUpgradesScreenView.RunUpgradeBuySuccessFX(upgradeIndex);
				} else {
                    TaldeNor.DesignPatterns.Singleton<TaldeNor.Audio.AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled, false);
				}
			}
		}

		private void OnInfoButtonClick(int upgradeIndex) {
			if (!TaldeNor.DesignPatterns.Singleton<TaldeNor.UI.ScreenManager>.Instance.IsInTransitionOrLoadingState()) {
				_builderPanelUpgradesScreenView.OpenAndConfigureUpgradePanel(upgradeIndex);
			}
		}

        /// <summary>
        /// Any change in the first currency can change which rows are affordable, so every row is
        /// redrawn.
        /// </summary>
        private void OnEconomyC1ChangeHandler(object sender, System.EventArgs e) {
            _builderPanelUpgradesScreenView.UpdateUpgradesRows();
        }

        private void OnUpgradeDiscoveryHandler() {
            _builderPanelUpgradesScreenView.UpdateUpgradesRows();
        }
        #endregion
    }
}
