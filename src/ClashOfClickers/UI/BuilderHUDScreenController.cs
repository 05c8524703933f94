/*
 * Drives the builder scene's heads-up display by forwarding calls to a BuilderHUDScreenView and
 * keeping it in step with the game's manager singletons. It covers the resource counters, the
 * fight button's difficulty bar, the merchant and starter-pack widgets and the fast-forward
 * button. OnScreenLoaded must run first, because it fetches the view that nearly every other
 * member dereferences and attaches handlers that stay attached while the screen is inactive.
 * OnScreenActivate rebuilds the HUD state, starts the music and starts a half-second loop that
 * estimates income per second from taps counted by OnTapZoneHandler. OnControlsActivate attaches
 * or detaches the click and economy handlers as input is enabled or disabled. Opening the
 * pre-fight panel sets the selected panel index to 15, and the back button closes channel 15 and
 * sets the index back to 0.
 */
namespace ClashOfClickers.UI {
	
	using System.Collections;

	using UnityEngine;
	using UnityEngine.UI;

	using TaldeNor.Audio;
	using TaldeNor.DesignPatterns;
	using TaldeNor.UI;
	using TaldeNor.Utils;

	using ClashOfClickers;
	using static ClashOfClickers.Documents.User;
	using ClashOfClickers.Managers;
	using ClashOfClickers.Pooling;
	using Reports;
	using PluginsTemplate.Managers;


	//---------------------------------------------------------------------------------------------------------------
	// BuilderHUDScreenController
	//---------------------------------------------------------------------------------------------------------------
	public class BuilderHUDScreenController : ScreenController {
		
		// ------------------------------------------------------------------------
		// Types
		// ------------------------------------------------------------------------

		public delegate void MenuClosedEventHandler();
		public delegate void MenuOpenEventHandler();


		// ------------------------------------------------------------------------
		// Events
		// ------------------------------------------------------------------------

		/// <summary>
		/// Event fired when menu closed.
		/// </summary>
		public event MenuClosedEventHandler OnMenuClosed;
		/// <summary>
		/// Event fired when menu open.
		/// </summary>
		public event MenuOpenEventHandler OnMenuOpen;

		//
		// ScreenController interface
		//
		#region ScreenController interface

		/// ------------------------------------------------------------------------
		/// OverridesScreenController.SceneName
		/// ------------------------------------------------------------------------
		public override string SceneName {
			get {
				return "SCR_BuilderHUD";
			}
		}

		public override ScreenManager.PersistenceHint Persistence {
			get { 
				return ScreenManager.PersistenceHint.KeepAlways;
			}
		}

		#endregion


		// HUD Screen Controller singleton
		public static BuilderHUDScreenController ScreenController {
			// Looks the screen up through the ScreenManager singleton on every access instead of
			// caching it, so it returns whatever instance the manager holds at that moment.
			get {
				return Singleton<ScreenManager>.Instance.GetScreen<BuilderHUDScreenController>();
			}
		}

		/// <summary>
		/// These pass-through properties read from the view fetched in OnScreenLoaded, so they
		/// throw if used before that has run.
		/// </summary>
		public RectTransform ResourcesWidgetRectTransform{
			get{ return _builderHUDScreenView.ResourcesWidgetRectTransform; }
		}
		public Text TextResource1{
			get{ return _builderHUDScreenView.ResourcesC1Text; }
		}
		public bool IsBalanceShowing{
			get{ return _isBalanceShowing; }
			set {_isBalanceShowing = value; }		
		}
		public Transform BuilderHUDScreenViewTransform{
			get{ return _builderHUDScreenView.transform; }
		}
		public Transform TotemTransform{
			get{ return _builderHUDScreenView.TotemTransform; }
		}
		public Transform ShipIsFullTransform{
			get{ return _builderHUDScreenView.ShipIsFullTransform; }
		}
		public Transform BuildingATransform{
			get{ return _builderHUDScreenView.BuildingATransform; }
		}
		public Transform BuildingBTransform{
			get{ return _builderHUDScreenView.BuildingBTransform; }
		}
		public Transform BuildingCTransform{
			get{ return _builderHUDScreenView.BuildingCTransform; }
		}
		/// <summary>
		/// Maps to the view's NotEnoughUnityTransform member; OnButtonPlayClick spawns the
		/// not-enough-units notice at its local position.
		/// </summary>
		public Transform NotEnoughUnitsTransform{
			get{ return _builderHUDScreenView.NotEnoughUnityTransform; }
		}
		public GameObject BuildingCharactersWidget{
			get{ return _builderHUDScreenView.BuildingCharactersWidget; }
		}
		public float BuildingCharacterAnimSize{
			get{ return _builderHUDScreenView.BuildingCharacterAnimSize; }
		}
		/// <summary>
		/// Reads 15 while the pre-fight panel opened by OnButtonPlayClick is up, and 0 after
		/// activation, deactivation or the back button.
		/// </summary>
		public int PanelSelectedIndex{
			get{ return _panelSelectedIndex; }
		}


		/// <summary>
		/// Seconds elapsed since _transitionBeginT, which StartCloudTransition stamps; clouds
		/// closed at Time.time 12.0 and read at 12.8 give 0.8.
		/// </summary>
		public float TransitionDuration {
			get { return Time.time - _transitionBeginT; }
		}


		/// <summary>
		/// Write-only, so other code can restart the clock that TransitionDuration measures from.
		/// </summary>
		public float TransitionBeginT { set { _transitionBeginT = value; } }


		/// <summary>
		/// Both transitions are built in OnScreenActivate from the current Screen.width, so they
		/// are null until the first activation.
		/// </summary>
		public ScreenTransitionHorizontal TransitionIn {
			get { return _transitionIn; }
		}
		public ScreenTransitionHorizontal TransitionOut {
			get { return _transitionOut; }
		}
		public float TransitionTime {
			get { return _transitionTime; }
		}


		//
		// Controller
		// 
		#region Controller

		/// ------------------------------------------------------------------------
		/// ScreenController.OnScreenLoaded
		/// ------------------------------------------------------------------------
		public override void OnScreenLoaded()
		{
			base.OnScreenLoaded();

			// The as cast yields null if the loaded view is some other type, and almost every
			// member below dereferences this field, so loading must complete before activation or
			// any HUD call.
			_builderHUDScreenView = _screenView as BuilderHUDScreenView;

			// Each handler is removed before it is added so that a second load does not attach it
			// twice; nothing in this class detaches these, so unlike the ones in
			// OnControlsActivate they keep firing while the HUD is inactive.
			Singleton<HeroesManager>.Instance.OnDeckUpdated -= OnDeckUpdatedHandler;
			Singleton<HeroesManager>.Instance.OnDeckUpdated += OnDeckUpdatedHandler;

			#region Initialize Events Reception

			Singleton<GameBuilderManager>.Instance.OnCloseReward -= OnCloseRewardHandler;
			Singleton<GameBuilderManager>.Instance.OnCloseReward += OnCloseRewardHandler;
			
			BuilderScreenController.ScreenController.OnNoRewardBattle -= OnNoRewardBattleHandler;
			BuilderScreenController.ScreenController.OnNoRewardBattle += OnNoRewardBattleHandler;

			Singleton<EconomyManager>.Instance.OnStarterPackEventChange -= OnStarterPackEventChange;
			Singleton<EconomyManager>.Instance.OnStarterPackEventChange += OnStarterPackEventChange;

			Singleton<PurchasesManager>.Instance.OnStarterPackGained -= OnStarterPackGainedHandler;
			Singleton<PurchasesManager>.Instance.OnStarterPackGained += OnStarterPackGainedHandler; 

			Singleton<FastForwardManager>.Instance.OnFastForwardChange -= OnFastForwardChange;
			Singleton<FastForwardManager>.Instance.OnFastForwardChange += OnFastForwardChange;

			Singleton<FastForwardManager>.Instance.OnFastForwardPerformed -= OnFastForwardPerformedHandler;
			Singleton<FastForwardManager>.Instance.OnFastForwardPerformed += OnFastForwardPerformedHandler;
			#endregion

           
        }

		/// ------------------------------------------------------------------------
		/// ScreenController.OnScreenClose
		/// ------------------------------------------------------------------------
		public override void OnScreenClose()
		{
		}

		public override void OnScreenDestroy()
		{
		}


		/// ------------------------------------------------------------------------
		/// ScreenController.OnScreenActivate
		/// ------------------------------------------------------------------------
		public override void OnScreenActivate() {
			_builderHUDScreenView.Init();


			// Panels pushed from this HUD slide in from one screen width to the left and out one
			// width to the right; the width is read at each activation, so a resolution change is
			// picked up the next time.
			_transitionIn = new ScreenTransitionHorizontal(-Screen.width);
			_transitionOut = new ScreenTransitionHorizontal(Screen.width);
			// Seconds, used as the duration when heroes or prestige panels are pushed.
			_transitionTime = 0.2f;

			// While the HUD is active, the selected panel index means "no builder panel open";
			// deactivation sets it to 0 too.
			_panelSelectedIndex = 0;
			_moreButtonState = false;

			// Refreshes the difficulty fill before ShowButtonsDefault runs; ShowFightButton
			// refreshes it again when the button is shown.
			UpdateBalanceSignal();

			RecoverAnimateMaximumUnits ();

			ShowButtonsDefault();


			UpdateProgress();

			// Asks the economy manager to check each currency; the handlers that write the counter
			// texts are attached in OnControlsActivate.
			Singleton<EconomyManager>.Instance.CheckIfC1EconomyChanged();
			Singleton<EconomyManager>.Instance.CheckIfC2EconomyChanged();
			Singleton<EconomyManager>.Instance.CheckIfHCEconomyChanged();
			Singleton<EconomyManager>.Instance.CheckIfPPEconomyChanged();

			SetupSpritesAllowGenerationBuildings();


			// The builder music is started looping and is stopped again in OnScreenDeactivate.
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioBuilderMusic, true, 1f, 0f);

			// Stopping any earlier loop before starting a new one keeps a single taps-per-second
			// loop running across repeated activations.
			if (_tapsPerSecondCoroutine != null)
				StopCoroutine(_tapsPerSecondCoroutine);
			_tapsPerSecondCoroutine = StartCoroutine(TapsPerSecondCoroutine());

			Singleton<UserManager>.Instance.CalculateUnitsWeight();


			// Turns off every balance frame for buildings A, B and C and stops any temporary glow
			// left from a previous activation.
			ResetGlowCoroutine(0);
			ResetGlowCoroutine(1);
			ResetGlowCoroutine(2);


			// The starter pack button shows only while the starter pack event is active and the
			// user does not yet have the pack.
			_builderHUDScreenView.StarterPackControlInput.GameObject.SetActive(
				Singleton<EconomyManager>.Instance.IsStarterPackActive
				&&
				!Singleton<UserManager>.Instance.HasStarterPack
				);

			// The starter pack popup is considered only when the last game was not won;
			// CheckShowStarterPackPopup then applies its own hourly limit.
			if( !Singleton<GameBattleManager>.Instance.LastGameWon )
				CheckShowStarterPackPopup();


			// The merchant badge carries the offer count when there is at least one offer, and is
			// hidden with a count of 0 otherwise.
			if (Singleton<OfferingManager>.Instance.CurrentOffers > 0) {
				_builderHUDScreenView.ActiveMerchantNotification (true, Singleton<OfferingManager>.Instance.CurrentOffers);
			} else {
				_builderHUDScreenView.ActiveMerchantNotification (false, 0);
			}
			_builderHUDScreenView.StarterPackControlInput.GameObject.SetActive(
				Singleton<EconomyManager>.Instance.IsStarterPackActive
				&&
				!Singleton<UserManager>.Instance.HasStarterPack
			);

			// Applies the current fast-forward availability at once instead of waiting for the
			// next OnFastForwardChange event.
			OnFastForwardChange(Singleton<FastForwardManager>.Instance.CheckCanFastForward());
		}

		/// ------------------------------------------------------------------------
		/// ScreenController.OnScreenDeactivate
		/// ------------------------------------------------------------------------
		public override void OnScreenDeactivate()
		{
			_panelSelectedIndex = 0;

			// Pairs with the looping PlayAudio call in OnScreenActivate.
			Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioBuilderMusic);

			// Raises OnMenuClosed so that listeners treat the HUD's panels as closed when the
			// screen leaves.
			NotifyMenuClosed ();

			// Stops the taps loop; the handle stays set, and the next activation stops it again
			// before starting a new one.
			if (_tapsPerSecondCoroutine != null)
				StopCoroutine(_tapsPerSecondCoroutine);
		}

		/// ------------------------------------------------------------------------
		/// ScreenController.OnControlsActivate
		/// ------------------------------------------------------------------------
		public override void OnControlsActivate(bool isEnable)
		{
			base.OnControlsActivate(isEnable);

			// Every click and manager subscription added in this branch is removed in the else
			// branch. Each one is removed before it is added, so enabling controls twice in a row
			// still leaves a single handler.
			if (isEnable)
			{
				_builderHUDScreenView.BlockingForegroundControlInput.OnInputClickEvent -= OnBlockingForegroundClick;
				_builderHUDScreenView.BlockingForegroundControlInput.OnInputClickEvent += OnBlockingForegroundClick;

				_builderHUDScreenView.ResourcesHCMoreControlInput.OnInputClickEvent -= OnResourcesHCMoreButtonClick;
				_builderHUDScreenView.ResourcesHCMoreControlInput.OnInputClickEvent += OnResourcesHCMoreButtonClick;

				_builderHUDScreenView.SettingsControlInput.OnInputClickEvent -= OnSettingsButtonClick;
				_builderHUDScreenView.SettingsControlInput.OnInputClickEvent += OnSettingsButtonClick;

				_builderHUDScreenView.FightButton.OnInputClickEvent -= OnButtonPlayClick;
				_builderHUDScreenView.FightButton.OnInputClickEvent += OnButtonPlayClick;

				_builderHUDScreenView.BackButton.OnInputClickEvent -= OnBackButtonClick;
				_builderHUDScreenView.BackButton.OnInputClickEvent += OnBackButtonClick;

				_builderHUDScreenView.StarterPackControlInput.OnInputClickEvent -= OnStarterPackButtonClick;
				_builderHUDScreenView.StarterPackControlInput.OnInputClickEvent += OnStarterPackButtonClick;

				_builderHUDScreenView.QAorbesBtt.OnInputClickEvent -= OnQAorbesButtonClick;
				_builderHUDScreenView.QAorbesBtt.OnInputClickEvent += OnQAorbesButtonClick;

				_builderHUDScreenView.QAc2Btt.OnInputClickEvent -= OnQAc2ButtonClick;
				_builderHUDScreenView.QAc2Btt.OnInputClickEvent += OnQAc2ButtonClick;

				_builderHUDScreenView.QAc3Btt.OnInputClickEvent -= OnQAc3ButtonClick;
				_builderHUDScreenView.QAc3Btt.OnInputClickEvent += OnQAc3ButtonClick;

				_builderHUDScreenView.QAtutorialBtt.OnInputClickEvent -= OnQAtutoButtonClick;
				_builderHUDScreenView.QAtutorialBtt.OnInputClickEvent += OnQAtutoButtonClick;

				_builderHUDScreenView.QAtutorial2Btt.OnInputClickEvent -= OnQAtuto2ButtonClick;
				_builderHUDScreenView.QAtutorial2Btt.OnInputClickEvent += OnQAtuto2ButtonClick;

				_builderHUDScreenView.QaHeroBtt.OnInputClickEvent -= OnQAheroButtonClick;
				_builderHUDScreenView.QaHeroBtt.OnInputClickEvent += OnQAheroButtonClick;

				_builderHUDScreenView.QAAdsBtt.OnInputClickEvent -= OnQAAdsButtonClick;
				_builderHUDScreenView.QAAdsBtt.OnInputClickEvent += OnQAAdsButtonClick;

				_builderHUDScreenView.QaSkillBtt.OnInputClickEvent -= OnQAskillButtonClick;
				_builderHUDScreenView.QaSkillBtt.OnInputClickEvent += OnQAskillButtonClick;

				_builderHUDScreenView.QaInfoBtt.OnInputClickEvent -= OnQAinfoButtonClick;
				_builderHUDScreenView.QaInfoBtt.OnInputClickEvent += OnQAinfoButtonClick;

				_builderHUDScreenView.QaCollecBtt.OnInputClickEvent -= OnQACollecButtonClick;
				_builderHUDScreenView.QaCollecBtt.OnInputClickEvent += OnQACollecButtonClick;

				_builderHUDScreenView.QaStageBtt.OnInputClickEvent -= OnQAStageButtonClick;
				_builderHUDScreenView.QaStageBtt.OnInputClickEvent += OnQAStageButtonClick;



				#region EVENTS

				Singleton<EconomyManager>.Instance.OnShipCanEvolve -= OnShipCanEvolveHandler;
				Singleton<EconomyManager>.Instance.OnShipCanEvolve += OnShipCanEvolveHandler;

				Singleton<EconomyManager>.Instance.OnShipTryLevelUp -= OnShipTryUpgradeHandler;
				Singleton<EconomyManager>.Instance.OnShipTryLevelUp += OnShipTryUpgradeHandler;

				Singleton<EconomyManager>.Instance.OnC1EconomyChange -= OnEconomyC1ChangeHandler;
				Singleton<EconomyManager>.Instance.OnC1EconomyChange += OnEconomyC1ChangeHandler;

				Singleton<EconomyManager>.Instance.OnC2EconomyChange -= OnEconomyC2ChangeHandler;
				Singleton<EconomyManager>.Instance.OnC2EconomyChange += OnEconomyC2ChangeHandler;

				Singleton<EconomyManager>.Instance.OnHCEconomyChange -= OnEconomyHCChangeHandler;
				Singleton<EconomyManager>.Instance.OnHCEconomyChange += OnEconomyHCChangeHandler;

				Singleton<EconomyManager>.Instance.OnPPEconomyChange -= OnEconomyPPChangeHandler;
				Singleton<EconomyManager>.Instance.OnPPEconomyChange += OnEconomyPPChangeHandler;

				// Taps are counted only while controls are enabled, so while input is off the
				// per-second label shows passive income alone, because the active term is
				// multiplied by zero taps.
				BuilderScreenController.ScreenController.OnTapZone -= OnTapZoneHandler;
				BuilderScreenController.ScreenController.OnTapZone += OnTapZoneHandler;

				Singleton<GameBuilderManager>.Instance.OnVisualGenerationOrb -= OnVisualGenerationOrbHandler;
				Singleton<GameBuilderManager>.Instance.OnVisualGenerationOrb += OnVisualGenerationOrbHandler;

				Singleton<GameBuilderManager>.Instance.OnBigOrbGeneration -= OnBigOrbGenerationHandler;
				Singleton<GameBuilderManager>.Instance.OnBigOrbGeneration += OnBigOrbGenerationHandler;

				Singleton<GameBuilderManager>.Instance.OnBigC2Generation -= OnBigC2GenerationHandler;
				Singleton<GameBuilderManager>.Instance.OnBigC2Generation += OnBigC2GenerationHandler;

				Singleton<GameBuilderManager> .Instance.OnAllowGenerationOnBuildings -= OnAllowGenerationOnBuildingsHandler;
				Singleton<GameBuilderManager> .Instance.OnAllowGenerationOnBuildings += OnAllowGenerationOnBuildingsHandler;

				Singleton<GameBuilderManager>.Instance.OnUpdateStarterPack -= OnUpdateStarterPackHandler;
				Singleton<GameBuilderManager>.Instance.OnUpdateStarterPack += OnUpdateStarterPackHandler;

				Singleton<OfferingManager>.Instance.OnUpdateOfferingTimer -= OnUpdateOfferingTimerHandler;
				Singleton<OfferingManager>.Instance.OnUpdateOfferingTimer += OnUpdateOfferingTimerHandler;

				Singleton<OfferingManager>.Instance.OnNewMerchandise -= OnNewMerchandiseHandler;
				Singleton<OfferingManager>.Instance.OnNewMerchandise += OnNewMerchandiseHandler;

				Singleton<OfferingManager>.Instance.OnConsumedMerchandise -= OnConsumedMerchandiseHandler;
				Singleton<OfferingManager>.Instance.OnConsumedMerchandise += OnConsumedMerchandiseHandler;


				_builderHUDScreenView.FastForwardBtt.OnInputClickEvent -= OnFastForwardButtonClick;
				_builderHUDScreenView.FastForwardBtt.OnInputClickEvent += OnFastForwardButtonClick;
				#endregion
			}
			else
			{
				_builderHUDScreenView.BlockingForegroundControlInput.OnInputClickEvent -= OnBlockingForegroundClick;	
				_builderHUDScreenView.ResourcesHCMoreControlInput.OnInputClickEvent -= OnResourcesHCMoreButtonClick;
				_builderHUDScreenView.SettingsControlInput.OnInputClickEvent -= OnSettingsButtonClick;
				_builderHUDScreenView.FightButton.OnInputClickEvent -= OnButtonPlayClick;
				_builderHUDScreenView.BackButton.OnInputClickEvent -= OnBackButtonClick;	
				_builderHUDScreenView.StarterPackControlInput.OnInputClickEvent -= OnStarterPackButtonClick;
				_builderHUDScreenView.QAorbesBtt.OnInputClickEvent -= OnQAorbesButtonClick;
				_builderHUDScreenView.QAc2Btt.OnInputClickEvent -= OnQAc2ButtonClick;
				_builderHUDScreenView.QAc3Btt.OnInputClickEvent -= OnQAc3ButtonClick;
				_builderHUDScreenView.QAtutorialBtt.OnInputClickEvent -= OnQAtutoButtonClick;
				_builderHUDScreenView.QAtutorial2Btt.OnInputClickEvent -= OnQAtuto2ButtonClick;
				_builderHUDScreenView.QaHeroBtt.OnInputClickEvent -= OnQAheroButtonClick;
				_builderHUDScreenView.QAAdsBtt.OnInputClickEvent -= OnQAAdsButtonClick;
				_builderHUDScreenView.QaSkillBtt.OnInputClickEvent -= OnQAskillButtonClick;
				_builderHUDScreenView.QaInfoBtt.OnInputClickEvent -= OnQAinfoButtonClick;
				_builderHUDScreenView.QaCollecBtt.OnInputClickEvent -= OnQACollecButtonClick;
				_builderHUDScreenView.QaStageBtt.OnInputClickEvent -= OnQAStageButtonClick;

				#region EVENTS
				Singleton<EconomyManager>.Instance.OnShipCanEvolve -= OnShipCanEvolveHandler;
				Singleton<EconomyManager>.Instance.OnShipTryLevelUp -= OnShipTryUpgradeHandler;
				Singleton<EconomyManager>.Instance.OnC1EconomyChange -= OnEconomyC1ChangeHandler;
				Singleton<EconomyManager>.Instance.OnC2EconomyChange -= OnEconomyC2ChangeHandler;
				Singleton<EconomyManager>.Instance.OnHCEconomyChange -= OnEconomyHCChangeHandler;
				Singleton<EconomyManager>.Instance.OnPPEconomyChange -= OnEconomyPPChangeHandler;
				BuilderScreenController.ScreenController.OnTapZone -= OnTapZoneHandler;
				Singleton<GameBuilderManager>.Instance.OnVisualGenerationOrb -= OnVisualGenerationOrbHandler;
				Singleton<GameBuilderManager>.Instance.OnBigOrbGeneration -= OnBigOrbGenerationHandler;
				Singleton<GameBuilderManager>.Instance.OnBigC2Generation -= OnBigC2GenerationHandler;
				Singleton<GameBuilderManager>.Instance.OnAllowGenerationOnBuildings -= OnAllowGenerationOnBuildingsHandler;
				Singleton<GameBuilderManager>.Instance.OnUpdateStarterPack -= OnUpdateStarterPackHandler;
				Singleton<OfferingManager>.Instance.OnUpdateOfferingTimer -= OnUpdateOfferingTimerHandler;
				Singleton<OfferingManager>.Instance.OnNewMerchandise -= OnNewMerchandiseHandler;
				Singleton<OfferingManager>.Instance.OnConsumedMerchandise -= OnConsumedMerchandiseHandler;

				_builderHUDScreenView.FastForwardBtt.OnInputClickEvent -= OnFastForwardButtonClick;
				#endregion
			}
		}
		#endregion


		public void UpdateProgress(){
			// Redraws the battle stage indicator from the user's current stage.
			_builderHUDScreenView.UpdateBattleStage(Singleton<UserManager>.Instance.Stage);
		}
		public void BlockInput(bool block, bool animate = true){
			_builderHUDScreenView.ShowBlockingForeground(block, animate);
		}
		public void UpdateStrength( int increment, int strength, float durationSeconds){
			_builderHUDScreenView.UpdateShipCapacity();
		}


		//
		// Utils
		//
		#region Utils

		public void RecoverAnimateMaximumUnits(){
			// Cleared on activation and whenever the ship tries to level up.
			_isMaximumUnitsReachedOnce = false;
		}

		public void CheckEnableFightButton(){
			// The view shows the ready state from CanMarkShipAsReady, and _isFightButtonShowed
			// ends up equal to it: false when not ready and true when ready.
			bool enable = Singleton<GameBuilderManager>.Instance.CanMarkShipAsReady();

			_builderHUDScreenView.ShowFightButtonReady(enable);
			if(!enable)
				_isFightButtonShowed = false;
			if (!_isFightButtonShowed && enable) {
				_isFightButtonShowed = true;
			}
		}
		public void UpdateBalanceSignal(){

			// The percentage is recomputed before it is read, so the fill and the label follow the
			// current deck.
			Singleton<GameBuilderManager>.Instance.UpdateBalancePercentage();

			// The 0–100 percentage is scaled to the 0–1 fillAmount range, so 45 gives 0.45.
			_builderHUDScreenView.FightButtonDifficulty.fillAmount = Singleton<GameBuilderManager>.Instance.BalancePercentage / 100f;

			// The bands are tested from the lowest upward. A value exactly equal to
			// ImpossibleLimit takes this first band, and one equal to HardLimit takes
			// DIFFICULTY_3. A value below 0 or above 100 matches no band and leaves the previous
			// label in place.
			if (Singleton<GameBuilderManager>.Instance.BalancePercentage >= 0 &&  Singleton<GameBuilderManager>.Instance.BalancePercentage <= EconomyManager.GlobalParameters.BalanceBar_ImpossibleLimit)
			{
				_builderHUDScreenView.FightButtonDifficultyText.text = Singleton<TextsInGameData>.Instance.DIFFICULTY_4;
			}
			else if (Singleton<GameBuilderManager>.Instance.BalancePercentage >= EconomyManager.GlobalParameters.BalanceBar_ImpossibleLimit && Singleton<GameBuilderManager>.Instance.BalancePercentage <= EconomyManager.GlobalParameters.BalanceBar_HardLimit)
			{
				_builderHUDScreenView.FightButtonDifficultyText.text = Singleton<TextsInGameData>.Instance.DIFFICULTY_3;
			}
			else if(Singleton<GameBuilderManager>.Instance.BalancePercentage > EconomyManager.GlobalParameters.BalanceBar_HardLimit && Singleton<GameBuilderManager>.Instance.BalancePercentage <= EconomyManager.GlobalParameters.BalanceBar_MediumLimit)
			{
				_builderHUDScreenView.FightButtonDifficultyText.text = Singleton<TextsInGameData>.Instance.DIFFICULTY_2;
			}
			else if(Singleton<GameBuilderManager>.Instance.BalancePercentage > EconomyManager.GlobalParameters.BalanceBar_MediumLimit && Singleton<GameBuilderManager>.Instance.BalancePercentage <= 100)
			{
				_builderHUDScreenView.FightButtonDifficultyText.text = Singleton<TextsInGameData>.Instance.DIFFICULTY_1;
			}


		}
		public void ShowResources(bool activate){
			_builderHUDScreenView.ShowResources(activate);
		}
		public void ActivateResources(bool activate){
			_builderHUDScreenView.ActivateResources(activate);
		}
		public void ShowBackButton(bool activate){
			_builderHUDScreenView.ShowBackButton(activate);
		}
		public void ActivateBackButton(bool activate){
			_builderHUDScreenView.ActivateBackButton(activate);
		}
		public void ShowFightButton(bool activate, float delay = 0f)
		{
			// Refreshes the difficulty bar so the button never appears with a stale balance.
			UpdateBalanceSignal();
			_builderHUDScreenView.ShowFightButton(activate, true, delay);
		}
		public void ShowFastForwardButton(bool activate, float delay = 0f)
		{
			_builderHUDScreenView.ShowFastForwardButton(activate, true,  delay);
		}
		public void ShowMerchantNotification(bool activate, float delay = 0f)
		{
			_builderHUDScreenView.ShowMerchantNotification (activate, true, delay);
		}
		public void ActivateFightButton(bool activate){
			// Makes the same view call as ShowFightButton but passes false as its second argument
			// and no delay, and does not refresh the balance first.
			_builderHUDScreenView.ShowFightButton(activate, false, 0f);
		}
		public void ShowRootHUD(bool activate){
			_builderHUDScreenView.ShowHUDRoot(activate);
		}		
		public void SetActiveRootHUD(bool activate){
			_builderHUDScreenView.SetActiveRootHUD(activate);
		}
		public void ActivateBuildingCharactersWidget(bool activate){
			_builderHUDScreenView.ActivateBuildingCharactersWidget(activate);
		}
		public void ActivateOfferingWidget(bool activate){
			_builderHUDScreenView.ActivateOfferingWidget(activate);
		}
		public void StartCloudTransition(System.Action onFinishedCallback = null){
			// Stamps the start time that TransitionDuration measures from; ExitCloudTransition
			// does not reset it.
			_transitionBeginT = Time.time;
			_builderHUDScreenView.CloseClouds(onFinishedCallback);
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioTransitionClouds, false, 1f,0f);
		}
		public void ExitCloudTransition(System.Action onFinishedCallback = null){
			_builderHUDScreenView.OpenClouds(onFinishedCallback);
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioTransitionClouds, false, 1f,0f);
		}
		public void ShowNotificationElement(PoolObjType poolObjetType, Vector3 iniPos, string text, Sprite notificationSprite = null){
			// The notice is spawned under the HUD view's transform, and callers in this class pass
			// local positions of HUD elements as iniPos.
			Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(poolObjetType, BuilderHUDScreenViewTransform, iniPos, text, notificationSprite);
		}
		/// <summary>
		/// Lights the balance frame for buildings A, B and C in turn. With temp set, each frame
		/// goes out after _glowDuration; otherwise it stays lit until ResetGlowCoroutine.
		/// </summary>
		public void ShowUnitWeights(bool temp){
			ShowUnitGlow(GameBuilderManager.BuildingType.A,temp);
			ShowUnitGlow(GameBuilderManager.BuildingType.B,temp);
			ShowUnitGlow(GameBuilderManager.BuildingType.C,temp);
		}
		public void ShowPanelLevelUpHeroesPopup(bool show){
			// The same flag is passed for both of Show's first two arguments, with no callback.
			PopupsScreenController.LevelUpPopup.Show(show, show, null);
		}
		public void StartEvolutionAnimation()
		{
			_builderHUDScreenView.StartEvolutionAnimation();
			// Invoke finds the method by its name string, so renaming StopEvolutionAnimation would
			// stop this call without a compile error; the delay is the view's evolution animation
			// length.
			Invoke("StopEvolutionAnimation", _builderHUDScreenView.HorgrEvolutionAnimationDuration);
		}

		public void StopEvolutionAnimation()
		{
			_builderHUDScreenView.StopEvolutionAnimation();
			// After the animation ends, the builder's stone controller moves on to its next stone.
			BuilderScreenController.ScreenController.HorgrController.SelectNextHorgrStone();
		}

		public void CheckShowStarterPackPopup() 
		{
			// Both conditions must hold: the starter pack event is active and the stored
			// next-popup time has passed. ShowStarterPackPopup pushes that time an hour ahead.
			if(Singleton<EconomyManager>.Instance.IsStarterPackActive &&
				Singleton<UserManager>.Instance.StarterPackNextPopup < TimeUtil.Instance.Now() )
			{
				ShowStarterPackPopup();
			}
		}

		private void OnFastForwardPerformedHandler()
		{
			// A fast-forward can change both the deck balance and the stage, so both displays are
			// redrawn.
			UpdateBalanceSignal();
			UpdateProgress();
		}

		/// <summary>
		/// nBuilding 0, 1 and 2 pick the position of A, B or C; indCol 0, 1 and 2 pick the strong,
		/// equal (textless) or weak notice. An nBuilding outside 0–2 reuses the position from the
		/// previous call, and an indCol outside 0–2 spawns nothing.
		/// </summary>
		private void ShowNotificationGlow(int nBuilding, int indCol){
			if (nBuilding == 0) {
				_notificationGlowPos = BuildingATransform.localPosition;
			} else if (nBuilding == 1) {
				_notificationGlowPos = BuildingBTransform.localPosition;
			} else if (nBuilding == 2) {
				_notificationGlowPos = BuildingCTransform.localPosition;
			}

			if (indCol == 0) {
				ShowNotificationElement (PoolObjType.NotificationElementBuildingPowerGood, _notificationGlowPos, Singleton<TextsInGameData>.Instance.UNITS_MESSAGE_STRONG);
			} else if (indCol == 1) {
				ShowNotificationElement (PoolObjType.NotificationElementBuildingPowerEqual, _notificationGlowPos, string.Empty);
			} else if (indCol == 2) {
				ShowNotificationElement (PoolObjType.NotificationElementBuildingPowerBad, _notificationGlowPos, Singleton<TextsInGameData>.Instance.UNITS_MESSAGE_WEAK);
			}
		}
		private void ShowGlow(int nBuilding, int indCol, bool temp){

			// When temp is false, frame indCol is lit with no timer and stays on until
			// ResetGlowCoroutine hides it; otherwise DoGlowCoroutine lights it for a limited time.
			if(!temp)
			{
				if (nBuilding == 0) {
					_builderHUDScreenView.BalanceFrameImagesA[indCol].SetActive (true);
				} else if (nBuilding == 1) {
					_builderHUDScreenView.BalanceFrameImagesB[indCol].SetActive (true);
				} else if (nBuilding == 2) {
					_builderHUDScreenView.BalanceFrameImagesC[indCol].SetActive (true);
				}
			}else{	
				DoGlowCoroutine (nBuilding, indCol);
			}
		}
		private IEnumerator GlowCoroutine(int nBuilding, int indCol){
			// Rereads the building's timestamp every frame, so a later DoGlowCoroutine call
			// lengthens the wait. When the wait ends, the frame is hidden and the handle is
			// cleared so that the next request starts a fresh coroutine.
			if (nBuilding == 0) {
				_builderHUDScreenView.BalanceFrameImagesA [indCol].SetActive (true);
				while (Time.time - _glowAT < _glowDuration) {
					yield return 0;
				}
				_builderHUDScreenView.BalanceFrameImagesA [indCol].SetActive (false);
				_glowA = null;
			} else if (nBuilding == 1) {
				_builderHUDScreenView.BalanceFrameImagesB [indCol].SetActive (true);
				while (Time.time - _glowBT < _glowDuration) {
					yield return 0;
				}
				_builderHUDScreenView.BalanceFrameImagesB [indCol].SetActive (false);
				_glowB = null;
			} else if (nBuilding == 2) {
				_builderHUDScreenView.BalanceFrameImagesC [indCol].SetActive (true);
				while (Time.time - _glowCT < _glowDuration) {
					yield return 0;
				}
				_builderHUDScreenView.BalanceFrameImagesC [indCol].SetActive (false);
				_glowC = null;
			}		
		}
		/// <summary>
		/// For example, a glow for A starts at Time.time 10, and a second call at 10.6 only moves
		/// _glowAT to 10.6, so the frame turns off at 11.6. The frame lit stays the one chosen by
		/// the call that started the coroutine.
		/// </summary>
		private void DoGlowCoroutine(int nBuilding, int indCol){
			if (nBuilding == 0) {
				_glowAT = Time.time;
				if (_glowA == null) {
					_glowA = StartCoroutine (GlowCoroutine (nBuilding, indCol));
				}
			} else if (nBuilding == 1) {
				_glowBT = Time.time;
				if (_glowB == null) {
					_glowB = StartCoroutine (GlowCoroutine (nBuilding, indCol));
				}
			} else if (nBuilding == 2) {
				_glowCT = Time.time;
				if (_glowC == null) {
					_glowC = StartCoroutine (GlowCoroutine (nBuilding, indCol));
				}
			}		
		}
		/// <summary>
		/// Zeroing the timestamp and clearing the handle lets DoGlowCoroutine start afresh for that
		/// building. Every frame of the building is hidden, including frames lit without a timer.
		/// </summary>
		private void ResetGlowCoroutine(int nBuilding){
			if (nBuilding == 0) {
				_glowAT = 0;
				if (_glowA != null) {
					StopCoroutine (_glowA);
					_glowA = null;
				}
				for (int i = 0; i < _builderHUDScreenView.BalanceFrameImagesA.Length; i++) {
					_builderHUDScreenView.BalanceFrameImagesA [i].SetActive (false);
				}
			} else if (nBuilding == 1) {
				_glowBT = 0;
				if (_glowB != null) {
					StopCoroutine (_glowB);
					_glowB = null;
				}
				for (int i = 0; i < _builderHUDScreenView.BalanceFrameImagesB.Length; i++) {
					_builderHUDScreenView.BalanceFrameImagesB [i].SetActive (false);
				}
			} else if (nBuilding == 2) {
				_glowCT = 0;
				if (_glowC != null) {
					StopCoroutine (_glowC);
					_glowC = null;
				}
				for (int i = 0; i < _builderHUDScreenView.BalanceFrameImagesC.Length; i++) {
					_builderHUDScreenView.BalanceFrameImagesC [i].SetActive (false);
				}
			}		
		}
		#endregion

		//
		// Event Handlers
		//
		#region Event Handlers


		private void OnBlockingForegroundClick (IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){
			// Loads the HUD menu screen if it is not loaded yet and asks it to close whichever
			// menu it has open.
			Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>().CloseOpenMenu(true);
		}

		private void OnResourcesHCMoreButtonClick (IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){
			// Opens the shop menu and then switches it to the gems section, with the menu
			// selection sound.
			BuilderHUDMenuScreenController.ScreenController.OpenShopMenu (false);
			BuilderShopMainScreenController.ScreenController.OpenGems ();
			Singleton<AudioManager>.Instance.PlayAudioNewInstance (Sounds.AudioUIButtonSelectMenu, 1f,0f,1f);
		}

		private void OnSettingsButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// Outside normal mode, the popups screen is closed and pushed again on channel 75 with
			// an animated transition before the settings popup is shown; in normal mode the popup
			// is shown directly.
			if(!Singleton<GameBuilderManager>.Instance.IsModeNormal()){
				
					Singleton<ScreenManager>.Instance.CloseScreen(PopupsScreenController.ScreenController);

				// prepare transitions
				Singleton<ScreenManager>.Instance.ShowScreen(PopupsScreenController.ScreenController, new ScreenManager.ShowParameters(75, 0f, 0f, /*animateTransition*/ true, ScreenManager.ShowMode.Push, 0f, null, null));
			}
 			PopupsScreenController.SettingsPopup.Show(true, true, null);
		}

		private void OnTestHeroesButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{

			// Toggles the heroes panel. A visible panel fades out over 0.2 s; otherwise the panel
			// is loaded if needed and pushed on its channel with the horizontal slide set up in
			// OnScreenActivate.
			if (Singleton<ScreenManager>.Instance.IsScreenVisible<BuilderPanelHeroesScreenController>())
			{
				Singleton<ScreenManager>.Instance.CloseScreen((int)ScreenManager.Channel.BuilderPanelHeroes, new ScreenTransitionAlpha(), 0.2f);
			}else{
				BuilderPanelHeroesScreenController screenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderPanelHeroesScreenController>(true);
				Singleton<ScreenManager>.Instance.ShowScreen(screenController, new ScreenManager.ShowParameters((int)ScreenManager.Channel.BuilderPanelHeroes, 0f, 0f, true, ScreenManager.ShowMode.Push, _transitionTime, _transitionIn, _transitionOut));
			}
		}
		private void OnTestPrestigeButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// Same toggle as the heroes panel, applied to the prestige panel and its channel.
			if (Singleton<ScreenManager>.Instance.IsScreenVisible<BuilderPanelPrestigeScreenController>())
			{
				Singleton<ScreenManager>.Instance.CloseScreen((int)ScreenManager.Channel.BuilderPanelPrestige, new ScreenTransitionAlpha(), 0.2f);
			}else{
				BuilderPanelPrestigeScreenController screenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderPanelPrestigeScreenController>(true);
				Singleton<ScreenManager>.Instance.ShowScreen(screenController, new ScreenManager.ShowParameters((int)ScreenManager.Channel.BuilderPanelPrestige, 0f, 0f, true, ScreenManager.ShowMode.Push, _transitionTime, _transitionIn, _transitionOut));
			}
		}
		private void OnQAorbesButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// With a zero balance, an amount of 1 is applied first; the balance is then read again
			// and passed as the amount of the second call.
			if(Singleton<UserManager>.Instance.Resource1 == new CocInt(0))
			{
				Singleton<GameBuilderManager>.Instance.UpdateResource1(new CocInt (1), true);
			}

			Singleton<GameBuilderManager>.Instance.UpdateResource1(Singleton<UserManager>.Instance .Resource1, true);
		}
		private void OnQAc2ButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// Same two-step pattern for the second resource, with the extra flags and the source
			// label these buttons use.
			if(Singleton<UserManager>.Instance.Resource2 == new CocInt(0))
			{
				Singleton<GameBuilderManager>.Instance.UpdateResource2(new CocInt (1),true, true, "QA");
			}

			Singleton<GameBuilderManager>.Instance.UpdateResource2(Singleton<UserManager>.Instance.Resource2, true, true, "QA");
		}
		private void OnQAc3ButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// Same two-step pattern for the hard currency.
			if(Singleton<UserManager>.Instance.Resource3Hard == new CocInt(0))
			{
				Singleton<GameBuilderManager>.Instance.UpdateResource3Hard(new CocInt (1), "QA");
			}

			Singleton<GameBuilderManager>.Instance.UpdateResource3Hard(Singleton<UserManager>.Instance.Resource3Hard, "QA");
		}
		private void OnQAtutoButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData) {
			// Jumps the tutorial state to DONE and saves the player data at once so the change is
			// persisted.
			Singleton<UserManager>.Instance.CurrentTutorial = TutorialState.DONE;
			Singleton<UserManager>.Instance.SavePlayerData();
		}
		private void OnQAtuto2ButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData) {
			Singleton<UserManager>.Instance.CurrentTutorial = TutorialState.FREE_TIME;
			Singleton<UserManager>.Instance.SavePlayerData();
		}
		private void OnQAheroButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){

			// Adds one hero of every HeroType. The second argument is drawn from 0 to 5, because
			// the integer overload of Random.Range excludes its upper bound.
			System.Array heroTypes = System.Enum.GetValues (typeof(PoolManager.HeroType));
			for (int i = 0; i < heroTypes.Length; i++) {
				Singleton<HeroesManager>.Instance.AddHero ((int)heroTypes.GetValue (i), Random.Range (0, 6));
			}



		}
		private void OnQAskillButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){

		}	
		private void OnQAinfoButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){

		}	
		private void OnQACollecButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){
			// Walks the Items enum by position and casts each index back to the enum, which
			// matches the members only when they are numbered 0 to n−1. Each count is set to its
			// current value plus one, and the inventory-changed notice is sent before each change.
			for (int i = 0; i < System.Enum.GetNames (typeof(UserInventory.Items)).Length; i ++) {
				Singleton<EconomyManager>.Instance.NotifyOnInventoryItemChanged (); //QA Test collectibles panel screen
				Singleton<UserManager>.Instance.ModifyUserInventoryItem ((UserInventory.Items)i, 1 + Singleton<UserManager>.Instance.GetInventoryItemCount ((UserInventory.Items)i), "QA");
			}
		}	
		private void OnQAStageButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){
			// Advances the stage by one and redraws the stage indicator.
			Singleton<UserManager>.Instance.SetStage (Singleton<UserManager>.Instance.Stage + 1);
			UpdateProgress ();
		}
		private void OnQAAdsButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData){
			Singleton<AdsManager>.Instance.ShowMediationSuite ();
		}
		private void OnButtonPlayClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// Clicks made while a screen is in transition or still loading are ignored.
			if(!Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState ()){
				if (Singleton<UserManager>.Instance.HasUnits ()) {
					// With units, the HUD switches to its pre-fight layout and records channel 15,
					// the one OnBackButtonClick closes.
					ToggleButtonsForPreFight (true);
					_panelSelectedIndex = 15;
					NotifyMenuOpen ();

					// EnablePrefight decides between opening the pre-fight screen and going
					// straight to the pre-battle transition with the fight sound.
					if (Singleton<GameBuilderManager>.Instance.EnablePrefight) {
						BuilderScreenController.ScreenController.GoToPrefight ();
					} else if (Singleton<UserManager>.Instance.HasUnits ()) {
						BuilderScreenController.ScreenController.StartPreTransition ();
						Singleton<AudioManager>.Instance.PlayAudio (Sounds.AudioUIButtonFight, false, 1f, 0f);
					}

					Singleton<AudioManager>.Instance.PlayAudio (Sounds.AudioUIPanelEnter, false, 1f,0f);
					Singleton<AudioManager>.Instance.PlayAudioNewInstance (Sounds.AudioUIButtonSelectMenu, 1f,0f,1f);

				} else {
					// Without units, a text notice appears at the not-enough-units anchor and the
					// disabled-button sound plays instead.
					ShowNotificationElement (PoolObjType.NotificationElementText, NotEnoughUnitsTransform.localPosition, Singleton<TextsInGameData>.Instance.NOT_ENOUGH_UNITS);
					Singleton<AudioManager>.Instance.PlayAudio (Sounds.AudioUIButtonDisabled, false, 1f, 0f);
				}
			}
		}
		private void OnBackButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			if(!Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState ()){
				// Only the camera move and the click sound wait for the transition check. The rest
				// of the handler runs regardless, so the builder state is always restored.
				if(BuilderScreenController.ScreenController.CamAnim != null){
					BuilderScreenController.ScreenController.PlayPrefightToBuilder ();
				}
				Singleton<AudioManager>.Instance.PlayAudioNewInstance (Sounds.AudioUIButtonSelectMenu, 1f,0f,1f);
			}
			Singleton<GameBuilderManager>.Instance.ResumePlaying() ;
			ToggleButtonsForPreFight(false);
			// Closes the channel that OnButtonPlayClick recorded in _panelSelectedIndex.
			Singleton<ScreenManager>.Instance.CloseScreen(15);
			_panelSelectedIndex = 0;
			NotifyMenuClosed ();
			// Reports the return to the builder screen to analytics and to the breadcrumb log.
			Singleton<AnalyticsManager>.Instance.SendScreen("BuilderScreen", true);
			Reports.BreadCrumbsReport.Log("BuilderScreen");
		}

		private void OnStarterPackButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			ShowStarterPackPopup();
		}

        private void OnFastForwardButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Opens the confirmation popup; the fast-forward itself is not triggered here.
            PopupsScreenController.ConfirmFastForwardPopup.Show(true, true, null);
        }

        private void OnShipCanEvolveHandler(bool canShipEvolve){
		}
		private void OnShipTryUpgradeHandler(bool shipTryUpgrade){
			// A level-up attempt clears the maximum-units flag; a false argument changes nothing.
			if (shipTryUpgrade) {
				RecoverAnimateMaximumUnits ();
			}
		}

		private void OnVisualGenerationOrbHandler(CocInt numberOrbs){
			// Small orb notices are skipped while the reward screen is active or _moreButtonState
			// is set; the big orb and C2 handlers below have no such check.
			if (!_moreButtonState && !BuilderRewardScreenController.IsActive) {
				ShowNotificationElement (PoolObjType.NotificationElementSmallOrb, TotemTransform.localPosition, "+" + numberOrbs.ToPrettyString());
			}
		}
		private void OnBigOrbGenerationHandler(CocInt numberOrbs){
			ShowNotificationElement (PoolObjType.NotificationElementOrbBig, TotemTransform.localPosition, "+" + numberOrbs.ToPrettyString());
		}
		private void OnBigC2GenerationHandler(CocInt numberOrbs){
			ShowNotificationElement (PoolObjType.NotificationElementC2Big, TotemTransform.localPosition, "+" + numberOrbs.ToPrettyString());
		}
		private void OnEconomyC1ChangeHandler(System.Object sender, System.EventArgs e){
			_builderHUDScreenView.ResourcesC1Text.text = Singleton<UserManager>.Instance.Resource1.ToPrettyString();
			// Besides updating the counter, the three building images take tint 0 when
			// CanProduceUnit allows one unit at the current building level and tint 1 otherwise.
			if (Singleton<GameBuilderManager>.Instance.CanProduceUnit(Singleton<UserManager>.Instance.UnitsBuilding.CurrentLevel, 1)) {
				_builderHUDScreenView.BuildingCharactersImages [0].color = _builderHUDScreenView.BuildingCharactersTints [0];
				_builderHUDScreenView.BuildingCharactersImages [1].color = _builderHUDScreenView.BuildingCharactersTints [0];
				_builderHUDScreenView.BuildingCharactersImages [2].color = _builderHUDScreenView.BuildingCharactersTints [0];
			} else {
				_builderHUDScreenView.BuildingCharactersImages [0].color = _builderHUDScreenView.BuildingCharactersTints [1];
				_builderHUDScreenView.BuildingCharactersImages [1].color = _builderHUDScreenView.BuildingCharactersTints [1];
				_builderHUDScreenView.BuildingCharactersImages [2].color = _builderHUDScreenView.BuildingCharactersTints [1];
			}

            // The glow is refreshed only while the button is shown; a hidden button keeps the glow
            // off, as OnFastForwardChange left it.
            if (_builderHUDScreenView.FastForwardBtt.gameObject.activeSelf)
            {
                _builderHUDScreenView.FastForwardGlow.SetActive(Singleton<FastForwardManager>.Instance.CanPayFastForwardCost());
            }
		}
		private void OnEconomyC2ChangeHandler(System.Object sender, System.EventArgs e){
			_builderHUDScreenView.ResourcesC2Text.text = Singleton<UserManager>.Instance.Resource2.ToPrettyString();
		}
		private void OnEconomyHCChangeHandler(System.Object sender, System.EventArgs e){
			_builderHUDScreenView.ResourcesHCText.text = Singleton<UserManager>.Instance.Resource3Hard.ToPrettyString();
		}
		private void OnEconomyPPChangeHandler(System.Object sender, System.EventArgs e){
			_builderHUDScreenView.ResourcesPPText.text = Singleton<UserManager>.Instance.PrestigePoints.ToPrettyString();
		}
		private void OnAllowGenerationOnBuildingsHandler(System.Object sender, System.EventArgs e){
			SetupSpritesAllowGenerationBuildings ();
		}
		private void OnDeckUpdatedHandler(HeroesManager sender, System.EventArgs e){
			UpdateBalanceSignal ();
		}
		private void OnCloseRewardHandler(System.Object sender, System.EventArgs e){
			// Shows the level-up popup only if the user has one pending; the no-reward handler
			// below does the same.
			ShowPanelLevelUpHeroesPopup (Singleton<UserManager>.Instance.PendingLevelUpPopup);
		}
		private void OnNoRewardBattleHandler(System.Object sender, System.EventArgs e){
			ShowPanelLevelUpHeroesPopup (Singleton<UserManager>.Instance.PendingLevelUpPopup);
		}
		private void SetupSpritesAllowGenerationBuildings(){
			// Skips indexes past either array and null entries, so arrays of different lengths are
			// tolerated. For example, AllowBuildings {true, false} shows image 0 and lock 1 and
			// hides lock 0 and image 1.
			for (int i = 0; i < Singleton<UserManager>.Instance.AllowBuildings.Length; i++) {
				if (i < _builderHUDScreenView.BuildingCharactersImages.Length && _builderHUDScreenView.BuildingCharactersImages [i] != null) {
					_builderHUDScreenView.BuildingCharactersImages [i].gameObject.SetActive (Singleton<UserManager>.Instance.AllowBuildings [i]);
				}
				if (i < _builderHUDScreenView.BuildingCharactersLocks.Length && _builderHUDScreenView.BuildingCharactersLocks [i] != null) {
					_builderHUDScreenView.BuildingCharactersLocks [i].gameObject.SetActive (!Singleton<UserManager>.Instance.AllowBuildings [i]);
				}
			}
		}
		#endregion

		public void ShowUnitGlow(GameBuilderManager.BuildingType type, bool temp){
			// The building type picks the frame set through ShowGlow's 0–2 branches, and the
			// difficulty, cast to an int, indexes the frame within it.
			GameBuilderManager.UnitDifficulty indCol = Singleton<GameBuilderManager>.Instance.GetUnitDifficulty(type);
			ShowGlow ((int)type, (int)indCol, temp);
		}
		public void ShowNotificationUnitGlow(GameBuilderManager.BuildingType type){
			// Same mapping as ShowUnitGlow, but it spawns a floating notice above the building
			// instead of lighting a frame.
			GameBuilderManager.UnitDifficulty indCol = Singleton<GameBuilderManager>.Instance.GetUnitDifficulty(type);
			ShowNotificationGlow ((int)type, (int)indCol);
		}

		private void NotifyMenuClosed(){
			// Invoking an event that has no subscribers would throw on its null delegate, so the
			// check is needed.
			if (OnMenuClosed != null) {
				OnMenuClosed ();
			}
		}

		private void NotifyMenuOpen(){
			if (OnMenuOpen != null) {
				OnMenuOpen ();
			}
		}

		private IEnumerator TapsPerSecondCoroutine()
		{
			// Until the first interval ends, the label shows passive income at multiplier 1.
			_builderHUDScreenView.TextResourcesPerSecond.text = Singleton<EconomyManager>.Instance.GetPassiveResourceGeneration(1).ToPrettyString() + "/sec";

            while(true)
            {
				// The count is cleared just before each half-second wait, so it holds only the
				// taps made during that wait.
				_tapsInInterval = 0;
                yield return new WaitForSeconds (0.5f);
				float combo = Singleton<GameBuilderManager>.Instance.ComboTotemResource1Multiplier (Singleton<GameBuilderManager>.Instance.ComboTotemManager.ComboLv);
				// For example, 3 taps in the half second give 6 taps per second. The label then
				// shows passive income plus six times the per-tap income, both at the current
				// combo multiplier.
				float tapsPerSecond = _tapsInInterval / 0.5f;
				CocInt resourcesPerSecond = Singleton<EconomyManager>.Instance.GetPassiveResourceGeneration(combo) + Singleton<EconomyManager>.Instance.GetActiveResourceGeneration(combo) * tapsPerSecond;

				_builderHUDScreenView.TextResourcesPerSecond.text = resourcesPerSecond.ToPrettyString() + "/sec";
            }
		}

		private void OnTapZoneHandler()
		{
			// Runs once per tap in the builder zone; the taps loop reads and clears the count
			// every half second.
			_tapsInInterval++;
		}

		private void OnUpdateOfferingTimerHandler(System.Object sender, System.EventArgs e){

			// Hide all
			int quantityTimerActive = _builderHUDScreenView.OfferingTimersObject.transform.childCount;
			// Every timer slot is hidden first, so slots left from offerings that have ended do
			// not stay visible.
			for (int i = 0; i < quantityTimerActive; i ++) {
				_builderHUDScreenView.OfferingTimersObject.transform.GetChild (i).gameObject.SetActive (false);
			}

			// Show needed
			for (int i = 0; i < Singleton<UserManager>.Instance.TemporalOfferings.Count; i++) {
				// Slot i serves offering i, so there must be at least as many slots as temporal
				// offerings. Child 0 of the slot takes the icon picked by indexOffering, and child
				// 1 takes the time left.
				_builderHUDScreenView.OfferingTimersObject.transform.GetChild (i).gameObject.SetActive (true);
				System.TimeSpan _timeRemaining = System.TimeSpan.FromSeconds (Singleton<UserManager>.Instance.TemporalOfferings [i].time);
				_builderHUDScreenView.OfferingTimersObject.transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = _builderHUDScreenView.MerchanIconSprites [Singleton<UserManager>.Instance.TemporalOfferings [i].indexOffering];
				// Shows minutes and seconds only, so 125 seconds appear as 02:05.
				_builderHUDScreenView.OfferingTimersObject.transform.GetChild (i).GetChild (1).GetComponent<Text> ().text = _timeRemaining.Minutes.ToString ("00") + ":" + _timeRemaining.Seconds.ToString ("00");
			}
		}
		private void OnNewMerchandiseHandler(System.Object sender, System.EventArgs e){
			_builderHUDScreenView.ActiveMerchantNotification (true, Singleton<OfferingManager>.Instance.CurrentOffers);
		}
		private void OnConsumedMerchandiseHandler(System.Object sender, System.EventArgs e){

			// Zero or fewer offers hide the badge; otherwise the badge shows the count.
			if (Singleton<OfferingManager>.Instance.CurrentOffers <= 0) {
				_builderHUDScreenView.ActiveMerchantNotification (false, 0);
			} else {
				_builderHUDScreenView.ActiveMerchantNotification (true, Singleton<OfferingManager>.Instance.CurrentOffers);
			}
		}

		private void OnStarterPackEventChange (System.Object sender, System.EventArgs e)
		{
			// Same visibility rule as in OnScreenActivate, reapplied whenever the starter pack
			// event changes.
			_builderHUDScreenView.StarterPackControlInput.GameObject.SetActive(
				Singleton<EconomyManager>.Instance.IsStarterPackActive
				&&
				!Singleton<UserManager>.Instance.HasStarterPack
			);
		}

		private void OnStarterPackGainedHandler (PurchasesManager purchaseManager, System.EventArgs e)
		{
			// Once the pack is bought, HasStarterPack makes this hide the button.
			_builderHUDScreenView.StarterPackControlInput.GameObject.SetActive(
				Singleton<EconomyManager>.Instance.IsStarterPackActive
				&&
				!Singleton<UserManager>.Instance.HasStarterPack
			);
		}
		private void OnUpdateStarterPackHandler(GameBuilderManager gameBuilderManager, System.EventArgs e){

			// Time left is the stored next-event time plus StarterPackDuration minutes, minus the
			// current time.
			System.TimeSpan _timeRemaining = Singleton<UserManager>.Instance.StarterPackNextEvent.AddMinutes (EconomyManager.GlobalParameters.StarterPackDuration) - TimeUtil.Instance.Now();
			// Hours come from TotalHours, so they can exceed 23: 26 h 5 min 9 s shows as 26:05:09.
			_builderHUDScreenView.StarterPackClockText.text = ((int)_timeRemaining.TotalHours).ToString ("00") + ":" + _timeRemaining.Minutes.ToString ("00") + ":" + _timeRemaining.Seconds.ToString ("00");
		}
		private void OnFastForwardChange(bool canFastForward) {
            // The glow is lit only when the button is shown and the fast-forward cost can be paid;
            // a hidden button always has its glow off.
            if (canFastForward)
            {
                _builderHUDScreenView.FastForwardBtt.gameObject.SetActive(true);
                _builderHUDScreenView.FastForwardGlow.SetActive(Singleton<FastForwardManager>.Instance.CanPayFastForwardCost());
            }
            else
            {
                _builderHUDScreenView.FastForwardBtt.gameObject.SetActive(false);
                _builderHUDScreenView.FastForwardGlow.SetActive(false);
            }
		}
		
		//
		// Private methods
		//

		private void SetGlobalButtonNotification()
		{
		}

		private void ToggleButtonsForPreFight(bool activate)
		{
			// Passing true switches to the pre-fight layout: the resources, merchant badge,
			// fast-forward and fight buttons and both widgets go, and the back button appears;
			// false reverses this. The back button is activated only when entering.
			ShowResources(!activate);
			if(activate)
				ActivateBackButton(activate);
			ShowMerchantNotification (!activate, 0);
			ShowFastForwardButton(!activate, 0);
			ShowBackButton(activate);
			ShowFightButton(!activate, 0 );
			ActivateBuildingCharactersWidget(!activate);
			ActivateOfferingWidget(!activate);
			// The HUD menu buttons are toggled only once builder menu entry 6 is allowed.
			if (Singleton<UserManager>.Instance.AllowBuilderMenu [6]) {
				Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen <BuilderHUDMenuScreenController> ().ShowButtons (!activate, true, 0f);
			}

			// The fight button's readiness is checked again only while its object is active.
			if( _builderHUDScreenView.FightButton.gameObject.activeSelf)
				CheckEnableFightButton();
		}

		private void ToggleButtonsForUpgrade(bool activate)
		{
			ShowBackButton(false);

			// Leaving upgrade mode brings the fight button back after 0.4 s; entering hides it at
			// once.
			ShowFightButton(!activate, (activate) ? 0f : 0.4f);
			ActivateBuildingCharactersWidget(!activate);
			ActivateOfferingWidget(!activate);
			if( _builderHUDScreenView.FightButton.gameObject.activeSelf)
				CheckEnableFightButton();
		}
		private void ShowButtonsDefault(){
			// The fight button is hidden first and then shown after 1.5 s only if builder menu
			// entry 5 is allowed.
			ShowFightButton (false);
			ShowResources (true);
			ShowBackButton (false);
			if (Singleton<UserManager>.Instance.AllowBuilderMenu [5]) { //FIGHT BTT unlock
				ShowFightButton (true, 1.5f);
			}
			ActivateBuildingCharactersWidget (true);
			ActivateOfferingWidget (true);
			CheckEnableFightButton();
			// A pending reward hides the fight and back buttons and both widgets again, going
			// through the static ScreenController lookup.
			if (Singleton<UserManager>.Instance.GiveReward) {
				ScreenController.ShowFightButton (false,0);
				ScreenController.ActivateBuildingCharactersWidget (false);
				ScreenController.ActivateOfferingWidget (false);
				ScreenController.ShowBackButton(false);
			}
		}

		private void ShowStarterPackPopup()
		{
			PopupsScreenController.StarterPackPopup.Show(true, true, null);
			// The next automatic popup is an hour away: after a popup shown at time T,
			// CheckShowStarterPackPopup stays silent until T plus 60 minutes.
			Singleton<UserManager>.Instance.StarterPackNextPopup = TimeUtil.Instance.Now().AddMinutes(60.0);
			Singleton<AudioManager>.Instance.PlayAudioNewInstance (Sounds.AudioUIButtonSelectMenu, 1f,0f,1f);
		}
		//
		// Private members
		//
		#region Private members

		private BuilderHUDScreenView _builderHUDScreenView;
		/// <summary>
		/// Cleared on activation; while set, small orb notices are suppressed.
		/// </summary>
		private bool _moreButtonState;
		private bool _isBalanceShowing;
		private bool _isFightButtonShowed;
		/// <summary>
		/// Cleared by RecoverAnimateMaximumUnits on activation and on ship level-up attempts.
		/// </summary>
		private bool _isMaximumUnitsReachedOnce;

		private ScreenTransitionHorizontal _transitionIn;
		private ScreenTransitionHorizontal _transitionOut;
		private float _transitionTime;
		/// <summary>
		/// Holds the channel of the open panel (0 for none), so it can be compared with the screen ids used
		/// elsewhere.
		/// </summary>
		private int _panelSelectedIndex;
		private Vector3 _notificationGlowPos = Vector3.zero;
		/// <summary>
		/// Seconds a temporary balance glow stays lit after its most recent request.
		/// </summary>
		private float _glowDuration = 1f;
		private Graphic _buttonSelectedGraphic;

		//Glow Balance Image Handlers
		private GameObject _currentGlowA;
		private GameObject _currentGlowB;
		private GameObject _currentGlowC;
		private Coroutine _glowA;
		private Coroutine _glowB;
		private Coroutine _glowC;
		/// <summary>
		/// Time.time of the latest glow request for each building; GlowCoroutine turns the frame
		/// off _glowDuration after it, and ResetGlowCoroutine sets it back to 0.
		/// </summary>
		private float _glowAT;
		private float _glowBT;
		private float _glowCT;

		/// <summary>
		/// Stamped by StartCloudTransition or the TransitionBeginT setter, and read by
		/// TransitionDuration.
		/// </summary>
		private float _transitionBeginT;

		private Coroutine _tapsPerSecondCoroutine;
		/// <summary>
		/// Taps counted by OnTapZoneHandler since the taps loop last cleared the count.
		/// </summary>
		private int _tapsInInterval;

		#endregion
	}
}
