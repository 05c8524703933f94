/*
 * Drives the ship-upgrade screen by filling its view from EconomyManager and UserManager data and
 * turning button clicks into ship level-up attempts. OnScreenLoaded keeps the typed view.
 * OnScreenActivate logs the screen and refreshes every section. OnControlsActivate hooks and
 * unhooks the button and economy events as input is enabled or disabled. A successful level-up
 * attempt reported by EconomyManager refreshes everything. A currency change refreshes only the
 * upgrade button.
 */
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    public class BuilderShipUpgradesScreenController : ScreenController
    {
        /// <summary>
        /// Assigned in OnScreenLoaded; every update method reads it, so they must not run before
        /// the screen has loaded.
        /// </summary>
        public BuilderShipUpgradesScreenView _builderShipUpgradesScreenView;
        private float _progressBarDelta = 0.0f;

        public override string SceneName { get { return "SCR_BuilderShipUpgrades"; } }
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }
        /// <summary>
        /// Shortcut that asks ScreenManager for the instance of this screen.
        /// </summary>
        public static BuilderShipUpgradesScreenController ScreenController
        {
            get { return ScreenManager.Instance.GetScreen<BuilderShipUpgradesScreenController>(); }
        }

        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();
            // The `as` cast gives null if the view is another type, and the first later access of
            // this field would then throw.
            _builderShipUpgradesScreenView = _screenView as BuilderShipUpgradesScreenView;
        }

        public override void OnScreenClose() { }

        public override void OnScreenDestroy() { }

        public override void OnScreenActivate()
        {
            AnalyticsManager.Instance.SendScreen("MenuShip");
            Reports.BreadCrumbsReport.Log("MenuShip");

            // The view is initialised before the update calls below write their values into it.
            _builderShipUpgradesScreenView.Init();

            UpdateButtonUpgradeState();
            UpdateProgressBarStatus();
            UpdateUnitsLevel();
            UpdateUnitsNewLevel();
            UpdateStrengthCap();

            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter, 1.0f, 0.0f);
        }

        public override void OnScreenDeactivate() { }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            // Each handler is removed before it is added, so repeated enable calls leave exactly
            // one subscription. Removing a handler that was never added does nothing in C#.
            if (isEnable)
            {
                _builderShipUpgradesScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderShipUpgradesScreenView.CloseButtonControlInput.OnInputClickEvent += OnCloseButtonClick;
                _builderShipUpgradesScreenView.ButtonUpgrade.OnInputClickEvent -= OnButtonUpgradeClick;
                _builderShipUpgradesScreenView.ButtonUpgrade.OnInputClickEvent += OnButtonUpgradeClick;

                EconomyManager.Instance.OnC1EconomyChange -= OnEconomyC1ChangeHandler;
                EconomyManager.Instance.OnC1EconomyChange += OnEconomyC1ChangeHandler;
                EconomyManager.Instance.OnShipTryLevelUp -= OnShipTryUpgradeHandler;
                EconomyManager.Instance.OnShipTryLevelUp += OnShipTryUpgradeHandler;
            }
            else
            {
                _builderShipUpgradesScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderShipUpgradesScreenView.ButtonUpgrade.OnInputClickEvent -= OnButtonUpgradeClick;

                EconomyManager.Instance.OnC1EconomyChange -= OnEconomyC1ChangeHandler;
                EconomyManager.Instance.OnShipTryLevelUp -= OnShipTryUpgradeHandler;
            }
        }

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose);

            ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>().CloseOpenMenu(true);
        }

        private void OnButtonUpgradeClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Clicks during screen transitions or loading are ignored entirely.
            if (!ScreenManager.Instance.IsInTransitionOrLoadingState())
            {
                if (EconomyManager.Instance.CanShipLevelUp())
                {
                    // When the next purchase is an evolution and the player holds any unit of type
                    // A, B or C, the disband popup is shown. The level-up attempt below still runs
                    // straight after, whether or not the popup appeared.
                    if (EconomyManager.Instance.IsNextShipBuyEvolve())
                    {
                        if (ClashOfClickers.Managers.UserManager.Instance.UnitAAmount > 0 || ClashOfClickers.Managers.UserManager.Instance.UnitBAmount > 0 || ClashOfClickers.Managers.UserManager.Instance.UnitCAmount > 0)
                            PopupsScreenController.DisbandPopup.Show(true);
                    }
                    EconomyManager.Instance.TryShipLevelUp();
                }
                else
                {
                    // Only the disabled-button sound plays when the ship cannot level up.
                    AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonDisabled);
                }
            }
        }

        private void OnShipTryUpgradeHandler(bool shipTryUpgrade)
        {
            // A false result changes nothing; a true one repeats the same five refreshes as
            // activation.
            if (shipTryUpgrade)
            {
                UpdateButtonUpgradeState();
                UpdateProgressBarStatus();
                UpdateUnitsLevel();
                UpdateUnitsNewLevel();
                UpdateStrengthCap();
            }
        }

        private void OnEconomyC1ChangeHandler(object sender, System.EventArgs e)
        {
            // Only button availability and cost depend on currency, so the other sections are not
            // rebuilt.
            UpdateButtonUpgradeState();
        }

        private void UpdateProgressBarStatus()
        {
            _progressBarDelta = float.PositiveInfinity;
            int actualLevelsInSameEvo = _buildingShip.CurrentLevel - _buildingShip.LastEvolveLevel;
        }

        private void UpdateUnitsNewLevel()
        {
            // Switches the view's ship panel between its evolve and normal layouts.
            if (EconomyManager.Instance.IsNextShipBuyEvolve())
            {
                ActivateUnitsNewLevelAvailable();
            }
            else
            {
                DeactivateUnitsNewLevelAvailable();
            }
        }

        private void UpdateUnitsLevel()
        {
            // All three labels show the same shared UnitLevel, 1-based: UnitLevel 0 displays the
            // SHIP_LEVEL text followed by " 1".
            _builderShipUpgradesScreenView.UnitALevel.text = ClashOfClickers.Managers.TextsInGameData.Instance.SHIP_LEVEL + " " + (ClashOfClickers.Managers.UserManager.Instance.UnitLevel + 1).ToString();
            _builderShipUpgradesScreenView.UnitBLevel.text = ClashOfClickers.Managers.TextsInGameData.Instance.SHIP_LEVEL + " " + (ClashOfClickers.Managers.UserManager.Instance.UnitLevel + 1).ToString();
            _builderShipUpgradesScreenView.UnitCLevel.text = ClashOfClickers.Managers.TextsInGameData.Instance.SHIP_LEVEL + " " + (ClashOfClickers.Managers.UserManager.Instance.UnitLevel + 1).ToString();
        }

        private void UpdateStrengthCap()
        {
            // Base strength and health come from WarriorAlly stats at the current unit level and
            // are formatted with the argument 2.
            DocUnitStats stats = EconomyManager.Instance.GetWarriorStats(ClashOfClickers.Managers.UserManager.Instance.UnitLevel, typeof(WarriorAlly));
            _builderShipUpgradesScreenView.BaseStrength.text = stats.BigDamage.ToPrettyString(2);
            _builderShipUpgradesScreenView.BaseHealth.text = stats.BigHp.ToPrettyString(2);
            // Ship level is also shown 1-based.
            _builderShipUpgradesScreenView.ShipLevel.text = (ClashOfClickers.Managers.UserManager.Instance.Ship.CurrentLevel + 1).ToString();

            _builderShipUpgradesScreenView.CostUnitText.text = EconomyManager.Instance.GetBuildingCostAtCurrentLevel(true).ToPrettyString(2);
        }

        private void UpdateButtonUpgradeState()
        {
            // On an evolution step the button is labelled LEVEL_UP_SHIP and enabled by
            // GameBuilderManager's evolve-resource check. Otherwise it is labelled SHIP_UPGRADE
            // and enabled by CanShipLevelUp. The click handler checks CanShipLevelUp in both
            // cases.
            if (EconomyManager.Instance.IsNextShipBuyEvolve())
            {
                _builderShipUpgradesScreenView.ButtonTypeText.text = ClashOfClickers.Managers.TextsInGameData.Instance.LEVEL_UP_SHIP;
                _builderShipUpgradesScreenView.ButtonUpgradeButton.interactable = ClashOfClickers.Managers.GameBuilderManager.Instance.Ship.CheckIfCanEvolveWithCurrentResources();
            }
            else
            {
                _builderShipUpgradesScreenView.ButtonUpgradeButton.interactable = EconomyManager.Instance.CanShipLevelUp();
                _builderShipUpgradesScreenView.ButtonTypeText.text = ClashOfClickers.Managers.TextsInGameData.Instance.SHIP_UPGRADE;
            }
            // The cost shown is always the next-level ship cost, for either branch.
            _builderShipUpgradesScreenView.CostUpgrade.text = EconomyManager.Instance.GetShipCostAtNextLevel().ToPrettyString(2);
        }

        private void ActivateUnitsNewLevelAvailable()
        {
            _builderShipUpgradesScreenView.ChangeShipPanelToEvolve();
        }

        private void DeactivateUnitsNewLevelAvailable()
        {
            _builderShipUpgradesScreenView.ChangeShipPanelToNormal();
        }

        private void ChangeButtonUpgradeState(bool isEvolve)
        {
            if (isEvolve)
            {
                _builderShipUpgradesScreenView.ButtonUpgradeImage.sprite = _builderShipUpgradesScreenView.ButtonEvolveSprite;
            }
            else
            {
                _builderShipUpgradesScreenView.ButtonUpgradeImage.sprite = _builderShipUpgradesScreenView.ButtonLevelUpSprite;
            }
        }

        private Documents.User.DataShip _buildingShip
        {
            // Read from UserManager on every access, so it always reflects the current ship data.
            get
            {
                return ClashOfClickers.Managers.UserManager.Instance.Ship;
            }
        }
    }
}
