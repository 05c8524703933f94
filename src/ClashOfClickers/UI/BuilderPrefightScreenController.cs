/*
 * Drives the pre-fight screen of the builder mode: it fills a BuilderPrefightScreenView when the
 * screen activates, wires the view's buttons and several manager events while controls are
 * enabled, and turns input into unit removals, hero popups, screen pushes or the start of a
 * battle. Unit removals for the three building types all pass through UnProduceUnit, which checks
 * the stored count in UserManager, hands the removal to GameBuilderManager, then refreshes the
 * battle and disband buttons. Holding a remove button runs a repeating coroutine whose handle is
 * kept per type so release or deactivation can stop it. Battle start raises OnBattleBegin, begins
 * the builder transition and saves player data.
 */
using System;
using System.Collections;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using Reports;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Screen controller for the prefight scene; the view reference it relies on is only available
    /// after OnScreenLoaded has run.
    /// </summary>
    public class BuilderPrefightScreenController : ScreenController
    {
        #region Delegates
        /// <summary>
        /// Signature for OnBattleBegin; the sender is this controller and the arguments are always
        /// EventArgs.Empty when raised from NotifyOnBattleBegin.
        /// </summary>
        public delegate void BattleBeginEventHandler(BuilderPrefightScreenController sender, EventArgs e);
        #endregion

        #region Events
        /// <summary>
        /// Raised just before the builder screen starts its pre-transition into battle; subscribers
        /// run synchronously inside GoToBattle.
        /// </summary>
        public event BattleBeginEventHandler OnBattleBegin;
        #endregion

        #region Fields
        /// <summary>
        /// Typed view obtained in OnScreenLoaded; nearly every method dereferences it, so calling
        /// them before the screen loads throws.
        /// </summary>
        private BuilderPrefightScreenView _builderPrefightScreenView;
        /// <summary>
        /// Handles of the running hold-to-remove coroutines for buildings A, B and C; kept so the
        /// matching release handler or OnScreenDeactivate can stop them.
        /// </summary>
        private Coroutine _holdRemoveUnitA;
        private Coroutine _holdRemoveUnitB;
        private Coroutine _holdRemoveUnitC;
        /// <summary>
        /// Scratch holder for the per-slot powerup values; it is overwritten for each of the three
        /// slots in OnUpdatePowerupStatesHandler and carries no meaning between calls.
        /// </summary>
        private PowerupInfo _pwInfoAux;
        #endregion

        #region Properties
        #region Screen
        /// <summary>
        /// Scene the ScreenManager loads for this screen.
        /// </summary>
        public override string SceneName
        {
            get { return "SCR_BuilderPrefight"; }
        }

        /// <summary>
        /// Asks the ScreenManager to keep this screen loaded, so event wiring is redone by
        /// OnControlsActivate rather than by reloading.
        /// </summary>
        public override ScreenManager.PersistenceHint Persistence
        {
            get { return ScreenManager.PersistenceHint.KeepAlways; }
        }

        /// <summary>
        /// Static access point that looks the controller up through ScreenManager on every read.
        /// </summary>
        public static BuilderPrefightScreenController ScreenController
        {
            get { return ScreenManager.Instance.GetScreen<BuilderPrefightScreenController>(); }
        }
        #endregion
        #endregion

        #region Methods
        #region System
        /// <summary>
        /// Base loading runs first because it provides _screenView, which is then narrowed to the
        /// concrete view type.
        /// </summary>
        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();
            // The as cast yields null if the scene holds another view type, which would surface
            // later as a NullReferenceException in the first view call.
            _builderPrefightScreenView = _screenView as BuilderPrefightScreenView;
        }

        public override void OnScreenClose()
        {}

        public override void OnScreenDestroy()
        {}

        /// <summary>
        /// Order matters: analytics and breadcrumbs are logged, the view is initialised before any
        /// of its texts are written, then progress, deck cards, strength, difficulty, balance and
        /// fight button are refreshed from current state before GameBuilderManager is told the
        /// prefight screen is active.
        /// </summary>
        public override void OnScreenActivate()
        {
            Singleton<AnalyticsManager>.Instance.SendScreen("PrefightScreen");
            BreadCrumbsReport.Log("PrefightScreen");
            _builderPrefightScreenView.Init();
            // Progress is drawn from the user's current stage, read at each activation.
            _builderPrefightScreenView.UpdateProgress(Singleton<UserManager>.Instance.Stage);
            _builderPrefightScreenView.SetupDeckCards();
            UpdatePowerMarker();
            UpdateDifficultyText();
            UpdateBalanceSignal();
            UpdateFightButton();
            Singleton<GameBuilderManager>.Instance.NotifyOnPrefightActive();
        }

        /// <summary>
        /// Stops any hold-to-remove loop still running, otherwise a held button would keep removing
        /// units while the screen is hidden but the GameObject stays active.
        /// </summary>
        public override void OnScreenDeactivate()
        {
            if (_holdRemoveUnitA != null)
                StopCoroutine(_holdRemoveUnitA);

            if (_holdRemoveUnitB != null)
                StopCoroutine(_holdRemoveUnitB);

            if (_holdRemoveUnitC != null)
                StopCoroutine(_holdRemoveUnitC);
        }

        /// <summary>
        /// Enabling subscribes every view control, hero, powerup and localisation event; disabling
        /// unsubscribes them.
        /// </summary>
        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);
            if (isEnable)
            {
                // Each handler is removed before being added so repeated enable calls leave
                // exactly one subscription instead of firing the handler several times per event.
                _builderPrefightScreenView.BattleControlInput.OnInputClickEvent -= OnFightButtonClick;
                _builderPrefightScreenView.BattleControlInput.OnInputClickEvent += OnFightButtonClick;

                _builderPrefightScreenView.DisbandAllControlInput.OnInputClickEvent -= OnDisbandAllClick;
                _builderPrefightScreenView.DisbandAllControlInput.OnInputClickEvent += OnDisbandAllClick;

                _builderPrefightScreenView.RemoveUnitAButton.OnInputClickEvent -= OnRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputClickEvent += OnRemoveUnitAButtonClick;

                // Tap-and-hold starts the repeating removal; exit and pointer-up both end it, so
                // dragging off the button stops removal as well as lifting the finger.
                _builderPrefightScreenView.RemoveUnitAButton.OnInputTapAndHoldEvent -= OnStartHoldRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputTapAndHoldEvent += OnStartHoldRemoveUnitAButtonClick;

                _builderPrefightScreenView.RemoveUnitAButton.OnInputExitEvent -= OnEndHoldRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputExitEvent += OnEndHoldRemoveUnitAButtonClick;

                _builderPrefightScreenView.RemoveUnitAButton.OnInputUpEvent -= OnEndHoldRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputUpEvent += OnEndHoldRemoveUnitAButtonClick;


                _builderPrefightScreenView.RemoveUnitBButton.OnInputClickEvent -= OnRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputClickEvent += OnRemoveUnitBButtonClick;

                _builderPrefightScreenView.RemoveUnitBButton.OnInputTapAndHoldEvent -= OnStartHoldRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputTapAndHoldEvent += OnStartHoldRemoveUnitBButtonClick;

                _builderPrefightScreenView.RemoveUnitBButton.OnInputExitEvent -= OnEndHoldRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputExitEvent += OnEndHoldRemoveUnitBButtonClick;

                _builderPrefightScreenView.RemoveUnitBButton.OnInputUpEvent -= OnEndHoldRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputUpEvent += OnEndHoldRemoveUnitBButtonClick;


                _builderPrefightScreenView.RemoveUnitCButton.OnInputClickEvent -= OnRemoveUnitCButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputClickEvent += OnRemoveUnitCButtonClick;

                _builderPrefightScreenView.RemoveUnitCButton.OnInputTapAndHoldEvent -= OnStartHoldRemoveUnitCButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputTapAndHoldEvent += OnStartHoldRemoveUnitCButtonClick;

                _builderPrefightScreenView.RemoveUnitCButton.OnInputExitEvent -= OnEndHoldRemoveUnitCButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputExitEvent += OnEndHoldRemoveUnitCButtonClick;

                _builderPrefightScreenView.RemoveUnitCButton.OnInputUpEvent -= OnEndHoldRemoveUnitCButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputUpEvent += OnEndHoldRemoveUnitCButtonClick;

                _builderPrefightScreenView.DeckModifyControlInput.OnInputClickEvent -= OnDeckModifyButtonClick;
                _builderPrefightScreenView.DeckModifyControlInput.OnInputClickEvent += OnDeckModifyButtonClick;

                // Manager events are static singletons outliving the screen, so they must be
                // detached again in the disable branch.
                HeroesManager.Instance.OnDeckUpdated -= OnDeckUpdatedHandler;
                HeroesManager.Instance.OnDeckUpdated += OnDeckUpdatedHandler;

                HeroesManager.Instance.OnHeroOverPotionThreshold -= OnHeroOverPotionThresholdHandler;
                HeroesManager.Instance.OnHeroOverPotionThreshold += OnHeroOverPotionThresholdHandler;

                PowerupManager.Instance.OnUpdatePowerupStates -= OnUpdatePowerupStatesHandler;
                PowerupManager.Instance.OnUpdatePowerupStates += OnUpdatePowerupStatesHandler;

                _builderPrefightScreenView.HwpCloseControlInput.OnInputClickEvent -= OnHwpCloseButtonClick;
                _builderPrefightScreenView.HwpCloseControlInput.OnInputClickEvent += OnHwpCloseButtonClick;

                // The three give-item buttons share one handler; it tells them apart by each
                // control's Tag.
                _builderPrefightScreenView.GiveItemControlInput[0].OnInputClickEvent -= OnGiveItemButtonClick;
                _builderPrefightScreenView.GiveItemControlInput[0].OnInputClickEvent += OnGiveItemButtonClick;

                _builderPrefightScreenView.GiveItemControlInput[1].OnInputClickEvent -= OnGiveItemButtonClick;
                _builderPrefightScreenView.GiveItemControlInput[1].OnInputClickEvent += OnGiveItemButtonClick;

                _builderPrefightScreenView.GiveItemControlInput[2].OnInputClickEvent -= OnGiveItemButtonClick;
                _builderPrefightScreenView.GiveItemControlInput[2].OnInputClickEvent += OnGiveItemButtonClick;

                _builderPrefightScreenView.HwpModifyDeckControlInput.OnInputClickEvent -= OnHwpModifyDeckButtonClick;
                _builderPrefightScreenView.HwpModifyDeckControlInput.OnInputClickEvent += OnHwpModifyDeckButtonClick;

                _builderPrefightScreenView.HwpFightControlInput.OnInputClickEvent -= OnHwpFightButtonClick;
                _builderPrefightScreenView.HwpFightControlInput.OnInputClickEvent += OnHwpFightButtonClick;

                // Language changes redraw the use-item texts through OnLocalize.
                I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
                I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;
            }
            else
            {
                // Disabling detaches the handlers so a hidden screen does not react to input or
                // manager events.
                _builderPrefightScreenView.BattleControlInput.OnInputClickEvent -= OnFightButtonClick;
                _builderPrefightScreenView.DisbandAllControlInput.OnInputClickEvent -= OnDisbandAllClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputClickEvent -= OnRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputTapAndHoldEvent -= OnStartHoldRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitAButton.OnInputExitEvent -= OnEndHoldRemoveUnitAButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputClickEvent -= OnRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputTapAndHoldEvent -= OnStartHoldRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitBButton.OnInputExitEvent -= OnEndHoldRemoveUnitBButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputClickEvent -= OnRemoveUnitCButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputTapAndHoldEvent -= OnStartHoldRemoveUnitCButtonClick;
                _builderPrefightScreenView.RemoveUnitCButton.OnInputExitEvent -= OnEndHoldRemoveUnitCButtonClick;
                _builderPrefightScreenView.DeckModifyControlInput.OnInputClickEvent -= OnDeckModifyButtonClick;
                HeroesManager.Instance.OnDeckUpdated -= OnDeckUpdatedHandler;
                HeroesManager.Instance.OnHeroOverPotionThreshold -= OnHeroOverPotionThresholdHandler;
                PowerupManager.Instance.OnUpdatePowerupStates -= OnUpdatePowerupStatesHandler;
                _builderPrefightScreenView.HwpCloseControlInput.OnInputClickEvent -= OnHwpCloseButtonClick;
                _builderPrefightScreenView.GiveItemControlInput[0].OnInputClickEvent -= OnGiveItemButtonClick;
                _builderPrefightScreenView.GiveItemControlInput[1].OnInputClickEvent -= OnGiveItemButtonClick;
                _builderPrefightScreenView.GiveItemControlInput[2].OnInputClickEvent -= OnGiveItemButtonClick;
                _builderPrefightScreenView.HwpModifyDeckControlInput.OnInputClickEvent -= OnHwpModifyDeckButtonClick;
                _builderPrefightScreenView.HwpFightControlInput.OnInputClickEvent -= OnHwpFightButtonClick;
                I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
            }
        }
        #endregion

        /// <summary>
        /// Public hook letting other code refresh the hero use-item buttons on demand.
        /// </summary>
        public void RefreshHeroButtons()
        {
            _builderPrefightScreenView.UpdateUseItem();
        }
        #region Builder Units In Production
        //If you want to remove unit for each interval.
        //Mutiple call removeunit is bad idea.
        private IEnumerator HoldRemoveUnit(GameBuilderManager.BuildingType type)
        {
            // The GameObject is captured once; the loop ends on its own when this screen's object
            // is deactivated, in addition to being stopped by the release handlers.
            GameObject go = gameObject;
            while (go.activeSelf)
            {
                // The first removal happens immediately on hold, before any wait; each call
                // removes a single unit and is skipped when the count is already zero.
                UnProduceUnit(type);
                // Interval between removals comes from the economy's global builder production
                // frequency, so holding removes units at the same pace they are produced.
                yield return new WaitForSeconds(EconomyManager.GlobalParameters.BuilderAllyProductionFreq);
            }
        }

        /// <summary>
        /// Starting a hold stores the new coroutine in the A slot so the A release handler can stop
        /// it.
        /// </summary>
        private void OnStartHoldRemoveUnitAButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            _holdRemoveUnitA = StartCoroutine(HoldRemoveUnit(GameBuilderManager.BuildingType.A));
        }

        private void OnStartHoldRemoveUnitBButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            _holdRemoveUnitB = StartCoroutine(HoldRemoveUnit(GameBuilderManager.BuildingType.B));
        }

        private void OnStartHoldRemoveUnitCButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            _holdRemoveUnitC = StartCoroutine(HoldRemoveUnit(GameBuilderManager.BuildingType.C));
        }

        /// <summary>
        /// Called on both pointer exit and pointer up; the null check covers a release with no hold
        /// ever started.
        /// </summary>
        private void OnEndHoldRemoveUnitAButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (_holdRemoveUnitA != null)
                StopCoroutine(_holdRemoveUnitA);
        }

        private void OnEndHoldRemoveUnitBButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (_holdRemoveUnitB != null)
                StopCoroutine(_holdRemoveUnitB);
        }

        private void OnEndHoldRemoveUnitCButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (_holdRemoveUnitC != null)
                StopCoroutine(_holdRemoveUnitC);
        }
        #endregion

        #region Button Events

        /// <summary>
        /// Pushes the heroes panel over this screen so the deck can be edited; the panel is loaded
        /// asynchronously if not already present.
        /// </summary>
        private void OnDeckModifyButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false, 1.0f, 0f);
            var builderPanelScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderPanelHeroesScreenController>();
            // Same show parameters as the warning-panel modify-deck button, in push mode so this
            // screen stays beneath.
            var showParameters = new ScreenManager.ShowParameters(
                         33,
                         0,
                         0,
                         true,
                         ScreenManager.ShowMode.Push
                        );

            ScreenManager.Instance.ShowScreen(builderPanelScreenController, showParameters);
        }

        /// <summary>
        /// Any deck change invalidates the cards, balance signal, power values and difficulty text,
        /// so all four are rebuilt.
        /// </summary>
        private void OnDeckUpdatedHandler(HeroesManager sender, EventArgs e)
        {
            _builderPrefightScreenView.SetupDeckCards();
            UpdateBalanceSignal();
            UpdatePowerMarker();
            UpdateDifficultyText();

            // The warning panel is refreshed only while it is open, avoiding work on a hidden
            // panel.
            if (_builderPrefightScreenView.IsHeroesWarningPanelOpen() == true)
            {
                _builderPrefightScreenView.UpdateHeroesWarningPanel();
            }
        }

        /// <summary>
        /// A hero crossing the potion threshold changes which use-item buttons apply, so they are
        /// redrawn.
        /// </summary>
        private void OnHeroOverPotionThresholdHandler(HeroesManager sender, HeroEventArgs e)
        {
            _builderPrefightScreenView.UpdateUseItem();
        }

        /// <summary>
        /// Single tap removes one unit of type A; notifications stay off by the default argument.
        /// </summary>
        private void OnRemoveUnitAButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            UnProduceUnit(GameBuilderManager.BuildingType.A);
        }

        private void OnRemoveUnitBButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            UnProduceUnit(GameBuilderManager.BuildingType.B);
        }

        private void OnRemoveUnitCButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            UnProduceUnit(GameBuilderManager.BuildingType.C);
        }

        /// <summary>
        /// Battle starts only when no screen transition or load is running and the user has units;
        /// otherwise a disabled-button sound plays and nothing else happens.
        /// </summary>
        private void OnFightButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!ScreenManager.Instance.IsInTransitionOrLoadingState() && UserManager.Instance.HasUnits())
                GoToBattle();
            else
                AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonDisabled, false, 1.0f, 0f);
        }

        /// <summary>
        /// Disbanding all units is under the same guard as the fight button.
        /// </summary>
        private void OnDisbandAllClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!ScreenManager.Instance.IsInTransitionOrLoadingState() && UserManager.Instance.HasUnits())
            {
                // Refunds every unit with a floating notification per building, then re-evaluates
                // the fight button since the user now has no units.
                UnProduceAllUnit(true);
                UpdateFightButton();
                // GameBuilderManager is told that queued allies were cancelled after the refund
                // has been applied.
                GameBuilderManager.Instance.NotifyCancelBuilderAlly();
                AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonDismiss, false, 1.0f, 0f);
            }
            else
                AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonDisabled, false, 1.0f, 0f);
        }

        /// <summary>
        /// Hides the heroes warning panel with a panel sound.
        /// </summary>
        private void OnHwpCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelEnter, false, 1.0f, 0f);
            _builderPrefightScreenView.ShowHeroesWarningPanel(false, true);
        }

        /// <summary>
        /// Maps a give-item button to a deck hero and an action by its Tag.
        /// </summary>
        private void OnGiveItemButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            
            // The Tag is read as the view's HWPItemButtonTag and used as an integer index into
            // three bands of three.
            var hwpType = (BuilderPrefightScreenView.HWPItemButtonTag)controlInput.Tag;
            // Modulo 3 selects the deck slot, so tags 0, 3 and 6 all target the first deck hero;
            // for example tag 4 gives slot 1.
            var heroId = UserManager.Instance.IdsDeckPlayerHeroes[(int)hwpType % 3];
            var heroData = UserManager.Instance.GetAllyHeroDataById(heroId);
            
            // Band 0 to 2 opens the revive popup; bands 3 to 5 and 6 to 8 both open the heal
            // popup. Any tag of 9 or more opens no popup.
            if((int)hwpType < 3)
            {
                PopupsScreenController.ReviveHeroPopup.Show(true,true,heroData);
            }
            else if((int)hwpType >= 3 && (int)hwpType < 6)
            {
                PopupsScreenController.HealHeroPopup.Show(true,true,heroData);
            }
            else if((int)hwpType >= 6 && (int)hwpType < 9)
            {
                PopupsScreenController.HealHeroPopup.Show(true,true,heroData);
            }
			// The warning panel is refreshed right after the popup is requested, whatever the
			// band.
			_builderPrefightScreenView.UpdateHeroesWarningPanel();
        }

        /// <summary>
        /// Modify-deck from the warning panel pushes the same heroes screen as the deck modify
        /// button but with the panel-enter sound.
        /// </summary>
        private void OnHwpModifyDeckButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            var builderPanelScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderPanelHeroesScreenController>();

            AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelEnter, false, 1.0f, 0f);
            ScreenManager.Instance.ShowScreen(builderPanelScreenController, new ScreenManager.ShowParameters(
                                                                                33,
                                                                                0,
                                                                                0,
                                                                                true,
                                                                                ScreenManager.ShowMode.Push
                                                                            ));
        }

        /// <summary>
        /// Starts the battle straight from the warning panel, without the transition-state and unit
        /// checks the main fight button applies.
        /// </summary>
        private void OnHwpFightButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            GoToBattle();
        }

        /// <summary>
        /// Localisation changes redraw the use-item texts so their strings follow the new language.
        /// </summary>
        private void OnLocalize()
        {
            _builderPrefightScreenView.UpdateUseItem();
        }
        #endregion

        /// <summary>
        /// Shows the stored A count plus a pending increment, clamped at zero; for instance 2
        /// stored and an increment of -5 shows "0", while 2 and +3 shows "5". The stored count
        /// itself is not changed.
        /// </summary>
        public void UpdateUnitAAmount(int increment)
        {
            if ((UserManager.Instance.UnitAAmount + increment) <= 0)
                _builderPrefightScreenView.UnitAAmount.text = "0";
            else
                _builderPrefightScreenView.UnitAAmount.text = (UserManager.Instance.UnitAAmount + increment).ToString();
        }

        /// <summary>
        /// Same clamped preview for building B.
        /// </summary>
        public void UpdateUnitBAmount(int increment)
        {
            if ((UserManager.Instance.UnitBAmount + increment) <= 0)
                _builderPrefightScreenView.UnitBAmount.text = "0";
            else
                _builderPrefightScreenView.UnitBAmount.text = (UserManager.Instance.UnitBAmount + increment).ToString();
        }

        /// <summary>
        /// Same clamped preview for building C.
        /// </summary>
        public void UpdateUnitCAmount(int increment)
        {
            if ((UserManager.Instance.UnitCAmount + increment) <= 0)
                _builderPrefightScreenView.UnitCAmount.text = "0";
            else
                _builderPrefightScreenView.UnitCAmount.text = (UserManager.Instance.UnitCAmount + increment).ToString();
        }

        /// <summary>
        /// Strength is always recomputed in full from the economy through UpdatePowerMarker.
        /// </summary>
        public void UpdateCurrentStrength(int increment)
        {
            UpdatePowerMarker();
        }

        /// <summary>
        /// GameBuilderManager positions the balance signal between the view's anchors using its
        /// RectTransform.
        /// </summary>
        public void UpdateBalanceSignal()
        {
            GameBuilderManager.Instance.SetBalanceSignal(_builderPrefightScreenView.SignalBalanceAnchors, _builderPrefightScreenView.BalanceSignal.GetComponent<RectTransform>());
        }

        /// <summary>
        /// GameBuilderManager writes the difficulty label into the view's text.
        /// </summary>
        public void UpdateDifficultyText()
        {
            GameBuilderManager.Instance.SetBalanceText(_builderPrefightScreenView.DifficultyText, true);
        }
        
        /// <summary>
        /// Refunds every produced unit of A, B and C and returns the summed refund. Each reward is
        /// the current building cost times the count read before that type's removal; for example a
        /// cost of 10 with 3 A, 0 B and 2 C units returns 50.
        /// </summary>
        public CocInt UnProduceAllUnit(bool showNotifications)
        {
            CocInt refund = new CocInt();

            // The count is read before UnProduceUnit so the reward reflects the units actually
            // being removed.
            float unitAAmount = UserManager.Instance.UnitAAmount;
            CocInt AReward = EconomyManager.Instance.GetBuildingCostAtCurrentLevel() * unitAAmount;
            refund += AReward;
			
            // When notifications are on, one orb notification per building shows that building's
            // total; a building with no units still gets one showing its zero reward.
            if (showNotifications)
            {
                BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb,
                _builderPrefightScreenView.UnitARefundSpawnTransform.localPosition,
                "+" + AReward.ToPrettyString(2));
            }
            
            // Removes the whole A count in one call with per-unit notifications off, since the
            // total was already shown above; a zero count is skipped inside UnProduceUnit.
            UnProduceUnit(GameBuilderManager.BuildingType.A, false, (int)unitAAmount);

            float unitBAmount = UserManager.Instance.UnitBAmount;
            CocInt BReward = EconomyManager.Instance.GetBuildingCostAtCurrentLevel() * unitBAmount;
            refund += BReward;
			
            if (showNotifications)
            {
                BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb,
                _builderPrefightScreenView.UnitBRefundSpawnTransform.localPosition,
                "+" + BReward.ToPrettyString(2));
            }
            
            UnProduceUnit(GameBuilderManager.BuildingType.B, false, (int)unitBAmount);

            float unitCAmount = UserManager.Instance.UnitCAmount;
            CocInt CReward = EconomyManager.Instance.GetBuildingCostAtCurrentLevel() * unitCAmount;
            refund += CReward;
			
            if (showNotifications)
            {
                BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb,
                _builderPrefightScreenView.UnitCRefundSpawnTransform.localPosition,
                "+" + CReward.ToPrettyString(2));
            }
			
            UnProduceUnit(GameBuilderManager.BuildingType.C, false, (int)unitCAmount);

            // The caller gets the total of the three rewards computed above.
            return refund;
        }

        /// <summary>
        /// Redraws the three powerup timers from the combat powerups in slots 0 to 2; every slot
        /// follows the same rules, with cooldown taking priority over active.
        /// </summary>
        private void OnUpdatePowerupStatesHandler(PowerupManager pwManager, EventArgs e)
        {
            // A cooling-down powerup shows its remaining cooldown in red.
            if (pwManager.CombatPowerupsPlayer[0] != null && pwManager.CombatPowerupsPlayer[0].IsCoolingDown)
            {
                // Elapsed time since the cooldown began; remaining time is the configured cooldown
                // minus these seconds.
                TimeSpan time = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[0].CurrentCooldDownTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(0);
                // Without powerup values the text is cleared but the colour is left as it was.
                if(_pwInfoAux != null)
                {
                    // Formatted with one decimal and an " s" suffix; for instance a 30 second
                    // cooldown 12.34 seconds in shows "17.7 s".
                    _builderPrefightScreenView.Powerup1TimeText.text = (_pwInfoAux.CooldownDuration - time.TotalSeconds).ToString("#0.0") + " s";
                    _builderPrefightScreenView.Powerup1TimeText.color = Color.red;
                }
                else
                {
                    _builderPrefightScreenView.Powerup1TimeText.text = string.Empty;
                }
            }
            else if (pwManager.CombatPowerupsPlayer[0] != null && pwManager.CombatPowerupsPlayer[0].IsActive)
            {
                // For an active powerup the elapsed time runs from its activation, and the
                // remainder is shown in green against the active duration.
                TimeSpan time = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[0].ActiveTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(0);
                if (_pwInfoAux != null)
                {
                    _builderPrefightScreenView.Powerup1TimeText.text = (_pwInfoAux.ActiveDuration - time.TotalSeconds).ToString("#0.0") + " s";
                    _builderPrefightScreenView.Powerup1TimeText.color = Color.green;
                }
                else
                {
                    _builderPrefightScreenView.Powerup1TimeText.text = string.Empty;
                }
            }
            else
            {
                // An empty slot or an idle powerup clears the text and resets the colour to white.
                _builderPrefightScreenView.Powerup1TimeText.text = string.Empty;
                _builderPrefightScreenView.Powerup1TimeText.color = Color.white;
            }

            // Slot 1 uses the same cooldown, active and idle rules and writes to the second timer
            // text.
            if (pwManager.CombatPowerupsPlayer[1] != null && pwManager.CombatPowerupsPlayer[1].IsCoolingDown)
            {
                TimeSpan time = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[1].CurrentCooldDownTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(1);
                if (_pwInfoAux != null)
                {
                    _builderPrefightScreenView.Powerup2TimeText.text = (_pwInfoAux.CooldownDuration - time.TotalSeconds).ToString("#0.0") + " s";
                    _builderPrefightScreenView.Powerup2TimeText.color = Color.red;
                }
                else
                {
                    _builderPrefightScreenView.Powerup2TimeText.text = string.Empty;
                }
            }
            else if (pwManager.CombatPowerupsPlayer[1] != null && pwManager.CombatPowerupsPlayer[1].IsActive)
            {
                TimeSpan time = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[1].ActiveTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(1);
                if (_pwInfoAux != null)
                {
                    _builderPrefightScreenView.Powerup2TimeText.text = (_pwInfoAux.ActiveDuration - time.TotalSeconds).ToString("#0.0") + " s";
                    _builderPrefightScreenView.Powerup2TimeText.color = Color.green;
                }
                else
                {
                    _builderPrefightScreenView.Powerup2TimeText.text = string.Empty;
                }
            }
            else
            {
                _builderPrefightScreenView.Powerup2TimeText.text = string.Empty;
                _builderPrefightScreenView.Powerup2TimeText.color = Color.white;
            }

            // Slot 2 uses the same rules and writes to the third timer text.
            if (pwManager.CombatPowerupsPlayer[2] != null && pwManager.CombatPowerupsPlayer[2].IsCoolingDown)
            {
                TimeSpan time = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[2].CurrentCooldDownTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(2);
                if (_pwInfoAux != null)
                {
                    _builderPrefightScreenView.Powerup3TimeText.text = (_pwInfoAux.CooldownDuration - time.TotalSeconds).ToString("#0.0") + " s";
                    _builderPrefightScreenView.Powerup3TimeText.color = Color.red;
                }
                else
                {
                    _builderPrefightScreenView.Powerup3TimeText.text = string.Empty;
                }
            }
            else if (pwManager.CombatPowerupsPlayer[2] != null && pwManager.CombatPowerupsPlayer[2].IsActive)
            {
                TimeSpan time = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[2].ActiveTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(2);
                if (_pwInfoAux != null)
                {
                    _builderPrefightScreenView.Powerup3TimeText.text = (_pwInfoAux.ActiveDuration - time.TotalSeconds).ToString("#0.0") + " s";
                    _builderPrefightScreenView.Powerup3TimeText.color = Color.green;
                }
                else
                {
                    _builderPrefightScreenView.Powerup3TimeText.text = string.Empty;
                }
            }
            else
            {
                _builderPrefightScreenView.Powerup3TimeText.text = string.Empty;
                _builderPrefightScreenView.Powerup3TimeText.color = Color.white;
            }
        }

        /// <summary>
        /// Removes up to amount units of one building type, one by default. After the switch the
        /// battle and disband buttons and the HUD maximum-units display are refreshed on every
        /// call, even when nothing was removed.
        /// </summary>
        private void UnProduceUnit(GameBuilderManager.BuildingType type, bool showNotification = false, int amount = 1)
        {
            switch (type)
            {
                case GameBuilderManager.BuildingType.A:
                    // Nothing is handed to GameBuilderManager when the stored count for this type
                    // is zero.
                    if (CanUnProduceUnit(type))
                    {
                        // The refund value is the building cost at the current level, read at the
                        // time of removal.
                        CocInt unitCost = EconomyManager.Instance.GetBuildingCostAtCurrentLevel();
                        // GameBuilderManager receives the amount to remove, the current stored
                        // count and the unit cost.
                        GameBuilderManager.Instance.UnProduceUnit(GameBuilderManager.BuildingType.A, amount, UserManager.Instance.UnitAAmount, unitCost);
                        // The notification shows a single unit cost even when more than one unit
                        // is removed.
                        if (showNotification)
                        {
                            BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb,
                                _builderPrefightScreenView.UnitARefundSpawnTransform.localPosition,
                                "+" + unitCost); 
                        }
                    }
                    break;
                case GameBuilderManager.BuildingType.B:
                    if (CanUnProduceUnit(type))
                    {
                        CocInt unitCost = EconomyManager.Instance.GetBuildingCostAtCurrentLevel();
                        GameBuilderManager.Instance.UnProduceUnit(GameBuilderManager.BuildingType.B, amount, UserManager.Instance.UnitBAmount, unitCost);
                        if (showNotification)
                        {
                            BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb,
                                _builderPrefightScreenView.UnitBRefundSpawnTransform.localPosition,
                                "+" + unitCost);
                        }
                    }
                    break;
                case GameBuilderManager.BuildingType.C:
                    if (CanUnProduceUnit(type))
                    {
                        CocInt unitCost = EconomyManager.Instance.GetBuildingCostAtCurrentLevel();
                        GameBuilderManager.Instance.UnProduceUnit(GameBuilderManager.BuildingType.C, amount, UserManager.Instance.UnitCAmount, unitCost);
                        if (showNotification)
                        {
                            BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb,
                                _builderPrefightScreenView.UnitCRefundSpawnTransform.localPosition,
                                "+" + unitCost);
                        }
                    }
                    break;
            }
            // The battle button follows CanGoToFight, while the disband button follows whether any
            // units remain.
            _builderPrefightScreenView.ActivateBattleButton(GameBuilderManager.Instance.CanGoToFight());
            _builderPrefightScreenView.ActivateDisbandAllButton(UserManager.Instance.HasUnits());

            // Lets the HUD restore its maximum-units animation now that capacity has been freed.
            BuilderHUDScreenController.ScreenController.RecoverAnimateMaximumUnits();
        }

        /// <summary>
        /// A type can be removed only while its stored count is above zero.
        /// </summary>
        private bool CanUnProduceUnit(GameBuilderManager.BuildingType buildingType)
        {
            switch (buildingType)
            {
                case GameBuilderManager.BuildingType.A:
                    return UserManager.Instance.UnitAAmount > 0;
                case GameBuilderManager.BuildingType.B:
                    return UserManager.Instance.UnitBAmount > 0;
                case GameBuilderManager.BuildingType.C:
                    return UserManager.Instance.UnitCAmount > 0;
            }

            // Reached for any building type other than A, B or C, which is never removable.
            return false;
        }

        /// <summary>
        /// The fight button's enabled state tracks only whether the user has any units.
        /// </summary>
        private void UpdateFightButton()
        {
            _builderPrefightScreenView.BattleControlInput.Enabled = UserManager.Instance.HasUnits();
        }

        /// <summary>
        /// Starts a battle: subscribers hear OnBattleBegin before the builder screen begins its
        /// pre-transition, then the fight sound plays and the session time is stored.
        /// </summary>
        private void GoToBattle()
        {
            NotifyOnBattleBegin();
            BuilderScreenController.ScreenController.StartPreTransition();
            AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonFight, false, 1.0f, 0f);

            //Set date for calculate Resources from disconnect to reload
            UserManager.Instance.LastBuilderSessionDate = TimeUtil.Instance.Now();
            // Saves so the recorded session date persists across a reload.
            UserManager.Instance.SavePlayerData();
        }

        /// <summary>
        /// Public so other code can raise OnBattleBegin; nothing happens when there are no
        /// subscribers.
        /// </summary>
        public void NotifyOnBattleBegin()
        {
            if (OnBattleBegin != null)
                OnBattleBegin(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fills both strength labels from the economy's battle power estimate.
        /// </summary>
        private void UpdatePowerMarker()
        {

            // Both totals start at zero and are filled through the ref parameters, then shown with
            // two-place pretty formatting.
            CocInt playerPower = 0;
            CocInt enemyPower = 0;
            EconomyManager.Instance.GetPowerInBattle(ref playerPower, ref enemyPower);

            _builderPrefightScreenView.CurrentStrength.text = playerPower.ToPrettyString(2);
            _builderPrefightScreenView.EnemyStrength.text = enemyPower.ToPrettyString(2);
        }

#endregion
    }
}
