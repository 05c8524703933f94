/*
 * Runs the builder screen. Each frame it dispatches on the builder manager's state. While playing,
 * it reads raycast input through the screen's camera and routes each hit, by the hit object's tag,
 * to the totem, the three unit buildings, the ship, the merchant or the crow. It then advances the
 * manager and a balance timer. The other states wait for the camera animation into the prefight
 * screen, or drive the cloud transition that ends by configuring and showing the battle screen.
 * The view cast in OnScreenLoaded supplies paths, camera, sprites and the totem controller, so the
 * forwarding getters work only after loading. Manager events are attached while controls are
 * enabled and detached when they are disabled.
 */
namespace ClashOfClickers.UI
{
    using UnityEngine;
	using System.Collections.Generic;
	using System;
	using TaldeNor.DesignPatterns;
	using TaldeNor.Audio;
	using TaldeNor.UI;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using ClashOfClickers.Managers;
	using PluginsTemplate.Managers;
	using Reports;
	using ClashOfClickers.Pooling;
	
	/// <summary>
	/// The static ScreenController property asks the screen manager for the instance on every
	/// access instead of caching it, so other screens reach this controller without holding a
	/// reference.
	/// </summary>
	public class BuilderScreenController : ScreenController
    {

#region Events

		public delegate void TapScreenEventHandler();
		/// <summary>
		/// Raised in every playing frame where mouse button 0 goes down, whatever the ray hits and
		/// even when the pointer is over UI.
		/// </summary>
		public event TapScreenEventHandler OnTapScreen;

		public delegate void TapZoneEventHandler();
		/// <summary>
		/// Raised once per counted totem tap, so a frame with three counted taps raises it three
		/// times.
		/// </summary>
		public event TapZoneEventHandler OnTapZone;

		public delegate void NoRewardBattleEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised from CheckStart on any activation after the first when the user has no reward to
		/// give; sender is this controller and args are EventArgs.Empty.
		/// </summary>
		public event NoRewardBattleEventHandler OnNoRewardBattle;

		public delegate void TapGenerateBuildingEventHandler();
		/// <summary>
		/// Raised after each successful unit production on any of the three buildings, never on a
		/// refused tap.
		/// </summary>
		public event TapGenerateBuildingEventHandler OnTapGenerateBuilding;

		public delegate void BuilderScreenActivateEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised during OnScreenActivate after the spawn positions and balance timer are set up
		/// and before the Horgr setup and start checks; the args passed are null.
		/// </summary>
		public event BuilderScreenActivateEventHandler OnBuilderScreenActivate;

#endregion

#region Screen Properties
        public override string SceneName 
		{ 
			get { return "SCR_Builder"; }
		}

		public override ScreenManager.PersistenceHint Persistence
        {
            get
            {
                return ScreenManager.PersistenceHint.KeepAlways;
            }                
        }

        public static BuilderScreenController ScreenController
        {
            get
            {
                return ScreenManager.Instance.GetScreen<BuilderScreenController>();
            }
        }
#endregion
	
#region Getters
		/// <summary>
		/// Uses the second path of building A (index 1), while B and C use their first path, so
		/// PathsBuildingA needs at least two entries. The point returned is the one at parameter 0.
		/// </summary>
		public Vector3 InitialASpawnPosition
		{
			get
			{
				return PathsBuildingA[1].GetPoint(0);
			}
		}

		public Vector3 InitialBSpawnPosition
		{
			get
			{
				return PathsBuildingB[0].GetPoint(0);
			}
		}

		public Vector3 InitialCSpawnPosition
		{
			get
			{
				return PathsBuildingC[0].GetPoint(0);
			}
		}

		/// <summary>
		/// Forwards to the view, which is null until OnScreenLoaded has run.
		/// </summary>
		public BezierSpline[] PathsBuildingA 
		{
			get
			{
				return _builderScreenView.PathsBuildingA;
			}
		}

		public BezierSpline[] PathsBuildingB 
		{
			get
			{
				return _builderScreenView.PathsBuildingB;
			}
		}

		public BezierSpline[] PathsBuildingC 
		{
			get
			{
				return _builderScreenView.PathsBuildingC;
			}
		}

		public BezierSpline[] PathsCrow 
		{
			get
			{
				return _builderScreenView.PathsCrow;
			}
		}

		/// <summary>
		/// Stays null until the first OnScreenActivate fills it.
		/// </summary>
		public List<Vector3> BuilderVillagersSpawnPositions 
		{
			get
			{
				return _builderVillagersSpawnPositions;
			}
		}

		public Transform TapZone
		{
			get
			{
				return _builderScreenView.TapZone;
			}
		}

		public Transform Totem
    	{
    	    get
    	    {
    	        return _builderScreenView.Totem;
    	    }
    	}

    	public Transform TotemTransform
    	{
    	    get
    	    {
    	        return _builderScreenView.TotemTransform;
    	    }
    	}

    	public Camera Camera
    	{
    	    get
    	    {
    	        return _builderScreenView.Camera;
    	    }
    	}	

    	public Animation CamAnim
    	{
    	    get
    	    {
    	        return _builderScreenView.CamAnim;
    	    }
    	}

    	public Transform[] BuildingSprites
    	{
    	    get
    	    {
    	        return _builderScreenView.BuildingSprites;
    	    }
    	}

		public HorgrController HorgrController
    	{
    	    get
    	    {
    	        return _builderScreenView.HorgrController;
    	    }
    	}
#endregion

		/// <summary>
		/// Assigned in OnScreenLoaded with an `as` cast. If the base view is another type, this is
		/// null and every forwarding getter throws.
		/// </summary>
		BuilderScreenView _builderScreenView;
        List<Vector3> _builderVillagersSpawnPositions;
        /// <summary>
        /// Seconds counted by UpdateBalance while the countdown flag is set. Both fields are
        /// cleared on every activation.
        /// </summary>
        float _balanceTime;
        bool _balanceCountDownActive;
        /// <summary>
        /// True until the first CheckStart. It picks the argument passed to CheckForOfflineEarnings
        /// and blocks the no-reward event on that first start.
        /// </summary>
        bool _isFirstTimeBuilder = true;
        /// <summary>
        /// Unit multiplier for the current hold on a building. SetProduceUnitRate doubles it,
        /// FilterData lowers it until production is affordable, and ResetProduceUnitRate puts it
        /// back to 1.
        /// </summary>
        int _produceUnitRate = 1; // 1x 2x 3...
        
        /// <summary>
        /// Time.time of the last accepted input on each building. A new input is accepted only once
        /// BuilderAllyProductionFreq seconds have passed.
        /// </summary>
        float _lastInputBuildingA;
        float _lastInputBuildingB;
        float _lastInputBuildingC;
        float _accumInputResource;

        /// <summary>
        /// Reassigned every playing frame in UpdateInput. It is null when the input manager reports
        /// no hit.
        /// </summary>
        InputRaycastData _inputData;

        /// <summary>
        /// Stage the temple currently shows. UpdateTemple compares it with the user's stage to
        /// decide whether to animate.
        /// </summary>
        int _currentTempleStage;

        /// <summary>
        /// Unscaled time of the last orb sound. It limits the sound to one play per 0.2 seconds.
        /// </summary>
        float _lastOrbSoundTime;

        /// <summary>
        /// Time.time when the current rate streak started or last doubled. A value of 0 means no
        /// streak is running.
        /// </summary>
        float _produceUnitIncreaseRateLastTime;
        /// <summary>
        /// Building index (0 for A, 1 for B, 2 for C) of the current streak. Tapping another
        /// building restarts the rate at 1.
        /// </summary>
        int _lastProduceUnitBuildingType;

		/// <summary>
		/// The view must be cast before anything reads it. The temple is set to the user's stage,
		/// and the second argument is true only when no prestige has been done.
		/// </summary>
		public override void OnScreenLoaded()
		{
			base.OnScreenLoaded();	

			_builderScreenView = _screenView as BuilderScreenView;

			_currentTempleStage = GetTempleStage();

			_builderScreenView.SetTempleStage(_currentTempleStage, UserManager.Instance.NumPrestigeDone == 0);
		}

		public override void OnScreenClose()
		{	
		}

		public override void OnScreenDestroy()
		{
		}

		/// <summary>
		/// Every activation clears the balance countdown, so a countdown started before leaving
		/// does not carry over. CheckStart runs before StartPlaying, so offline earnings and a
		/// pending reward screen are handled before the manager enters its playing state.
		/// </summary>
		public override void OnScreenActivate()
		{
			AnalyticsManager.Instance.SendScreen("BuilderScreen");
			BreadCrumbsReport.Log("BuilderScreen");
			InitBuilderVillagersSpawnPositions();

			_balanceTime = 0;
			_balanceCountDownActive = false;

			if(OnBuilderScreenActivate!=null)
				OnBuilderScreenActivate(this,null);

			HorgrController.SetupHorgr();

			CheckStart();

			GameBuilderManager.Instance.StartPlaying();

			CallToActionManager.Instance.CheckGachaNotification();
			CallToActionManager.Instance.CheckItemNotification();
			CallToActionManager.Instance.CheckGemsNotification();
			CallToActionManager.Instance.CheckMetaSkillsNotification();
			CallToActionManager.Instance.CheckHeroesNotification();
			BuilderCrowRewardManager.Instance.ResetCrow();

			// The callback passed to the cloud exit reports the transition duration, as a string,
			// through the analytics manager.
			BuilderHUDScreenController.ScreenController.ExitCloudTransition(()=>{ AnalyticsManager.Instance.SendEventNubes(false, BuilderHUDScreenController.ScreenController.TransitionDuration.ToString()); });

			// Building tints are refreshed on each activation as well as by the allow-generation
			// event, so changes made while the screen was inactive show up.
			SetupSpritesAllowGenerationBuildings();

			AudioManager.Instance.PlayAudio(Sounds.AudioBuilderAmbient, true, 1f, 0f);
			
			for (int i = 0; i < _builderScreenView.GyroscopeParallax.Length; i++)
			{
				_builderScreenView.GyroscopeParallax[i].Init();
			}
			_builderScreenView.ShipCustomizer.Init();

			// Offers already pending start the merchant animation through the same handler the
			// new-merchandise event uses. That handler plays it only in normal mode.
			if (OfferingManager.Instance.CurrentOffers > 0)
			{
				OnNewMerchandiseHandler(this, null); //On builder activity if new merchandise available will play cork animation
			}
		}

		public override void OnScreenDeactivate()
		{
			AudioManager.Instance.StopAudio(Sounds.AudioBuilderAmbient);
		}

		/// <summary>
		/// Each handler is removed before it is added, so repeated enable calls leave exactly one
		/// subscription. Disabling removes them all. Combo level-down goes straight to
		/// OnTotemComboChange, while level-up first passes through OnTotemComboLevelUp.
		/// </summary>
		public override void OnControlsActivate( bool isEnable )
		{
			base.OnControlsActivate(isEnable);

			if(isEnable)
			{
				GameBuilderManager.Instance.OnAllowGenerationOnBuildings -= OnAllowGenerationOnBuildingsHandler;
			    GameBuilderManager.Instance.OnAllowGenerationOnBuildings += OnAllowGenerationOnBuildingsHandler;

				GameBuilderManager.Instance.ComboTotemManager.OnComboLevelUp -= OnTotemComboLevelUp;
				GameBuilderManager.Instance.ComboTotemManager.OnComboLevelUp += OnTotemComboLevelUp;
				GameBuilderManager.Instance.ComboTotemManager.OnComboLevelDown -= OnTotemComboChange;
				GameBuilderManager.Instance.ComboTotemManager.OnComboLevelDown += OnTotemComboChange;

				OfferingManager.Instance.OnNewMerchandise -= OnNewMerchandiseHandler;
				OfferingManager.Instance.OnNewMerchandise += OnNewMerchandiseHandler;
				OfferingManager.Instance.OnConsumedMerchandise -= OnConsumedMerchandiseHandler;
				OfferingManager.Instance.OnConsumedMerchandise += OnConsumedMerchandiseHandler;
			}
			else
			{
				GameBuilderManager.Instance.OnAllowGenerationOnBuildings -= OnAllowGenerationOnBuildingsHandler;
				GameBuilderManager.Instance.ComboTotemManager.OnComboLevelUp -= OnTotemComboLevelUp;
				GameBuilderManager.Instance.ComboTotemManager.OnComboLevelDown -= OnTotemComboChange;

				OfferingManager.Instance.OnNewMerchandise -= OnNewMerchandiseHandler;
				OfferingManager.Instance.OnConsumedMerchandise -= OnConsumedMerchandiseHandler;
			}
		}

        /// <summary>
        /// Nothing in this class clears the flag again except OnScreenActivate.
        /// </summary>
        public void ActivateBalanceCountDown()
        {
            _balanceCountDownActive = true;
        }

        public void ResetBalanceTime()
        {
            _balanceTime = 0;
        }

		 /// <summary>
		 /// Called by Unity every frame. In the playing state, input is handled first, then the
		 /// manager update, then the balance timer, all with the same deltaTime. The prefight state
		 /// does nothing here.
		 /// </summary>
		 void Update()
		 {
			 if(GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing)
	         {
				 UpdateInput();

	             GameBuilderManager.Instance.UpdatePlaying(Time.deltaTime);

	             UpdateBalance(Time.deltaTime);
	         }
			 else if(GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.GoToPrefight)
	         {
				 // Waits for the camera animation started by GoToPrefight to finish. While the
				 // prefight controller is still null (it is loaded asynchronously in
				 // GoToPrefight), this branch simply retries on the next frame.
				 if((_builderScreenView.CamAnim != null) && !_builderScreenView.CamAnim.isPlaying)
	             {
	                 if(BuilderPrefightScreenController.ScreenController != null)
	                 {
	                     GameBuilderManager.Instance.StartPrefight();

	                     // The 15 passed here is the same value StartPreTransition later passes to
	                     // CloseScreen to remove this pushed prefight screen.
	                     ScreenManager.Instance.ShowScreen(BuilderPrefightScreenController.ScreenController, new ScreenManager.ShowParameters(15, 0, 0, true, ScreenManager.ShowMode.Push, 0, null));
	                 }
	             } 
	         }
			else if(GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Prefight)
             {                
                 
             }
			else if(GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.PreTransition)
             {
				GameBuilderManager.Instance.UpdatePreTransition(Time.deltaTime);
             }
			else if(GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.PostTransition)
             {
				GameBuilderManager.Instance.UpdatePostTransition(Time.deltaTime);
             }
		 }

		/// <summary>
		/// Moves the manager into pre-transition and starts the cloud transition, with
		/// SwitchToBattleScene as its completion callback. It closes the prefight screen if
		/// visible, and starts loading the battle and battle HUD screens that the callback will
		/// need.
		/// </summary>
		public void StartPreTransition()
        {
			GameBuilderManager.Instance.StartPreTransition();

			BuilderHUDScreenController.ScreenController.StartCloudTransition(SwitchToBattleScene);

			if(ScreenManager.Instance.IsScreenVisible<BuilderPrefightScreenController>())
			{
				ScreenManager.Instance.CloseScreen(15);
			}

			ScreenManager.Instance.LoadAsyncOrGetScreen<BattleScreenController>();
			ScreenManager.Instance.LoadAsyncOrGetScreen<BattleHUDScreenController>();
		}

		/// <summary>
		/// Hides the builder HUD root and ends the builder game. It then configures the battle
		/// mode: first-battle tutorial is checked before the other tutorial, and anything else is
		/// normal. Finally it replaces the current screen with the battle screen. It relies on the
		/// battle controller loaded in StartPreTransition.
		/// </summary>
		void SwitchToBattleScene()
		{
			BuilderHUDScreenController.ScreenController.SetActiveRootHUD(false);

			GameBuilderManager.Instance.EndGame();

			if(GameBuilderManager.Instance.IsModeFirstBattleFtue())
			{
				BattleScreenController.ScreenController.ConfigureBattle(true, true, GameBattleManager.BattleMode.FirstBattleFtue);
			}
			else if(GameBuilderManager.Instance.IsModeOtherBattleFtue())
			{
				BattleScreenController.ScreenController.ConfigureBattle(true, true, GameBattleManager.BattleMode.OtherBattleFtue);
			}
			else
			{
				BattleScreenController.ScreenController.ConfigureBattle(true, true, GameBattleManager.BattleMode.Normal);
			}

			ScreenManager.Instance.ShowScreen(BattleScreenController.ScreenController, new ScreenManager.ShowParameters(5, 0, 0, true, ScreenManager.ShowMode.Replace, 0, null));
		}

        void OnAllowGenerationOnBuildingsHandler(object sender, EventArgs e)
        {
            SetupSpritesAllowGenerationBuildings();
        }

        /// <summary>
        /// Every level-up levels the totem. Reaching the last combo also triggers the max-level
        /// effect, and the multiplier notification is shown as for a level-down.
        /// </summary>
        void OnTotemComboLevelUp(int comboLevel)
        {
            HorgrController.LevelUpTotem();

            if(GameBuilderManager.Instance.ComboTotemManager.LastCombo())
            {
                HorgrController.MaxLevelUpTotem();
            }

            OnTotemComboChange(comboLevel);
        }

        /// <summary>
        /// Shown only while playing. The text is the combo multiplier scaled by one plus the
        /// production modifier, with two decimals: a multiplier of 1.5 and a modifier of 0.2 give
        /// 1.5 × 1.2 = 1.8, shown as "x1.80".
        /// </summary>
        void OnTotemComboChange(int comboLevel)
        {
            //Builder Mode
            if (GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing)
            {
                BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementCombo, BuilderHUDScreenController.ScreenController.TotemTransform.localPosition, "x" + (string.Format("{0:f2}", GameBuilderManager.Instance.ComboTotemResource1Multiplier(comboLevel) * (1 + BehaviourModifiersManager.Instance.ComboProductionModifierValue))));
            }
        }

        /// <summary>
        /// When there is no raycast hit at all, the production rate resets, so lifting the finger
        /// ends any doubling streak. A hit over UI is ignored without resetting the rate.
        /// </summary>
        void UpdateInput()
		{
			if((_inputData = InputManager.Instance.GetInputRaycast(Camera)) != null)
			{
				if(!EventSystem.current.IsPointerOverGameObject(_inputData.FingerId))
				{
					FilterData(_inputData);
				}
			}			
			else
			{
				ResetProduceUnitRate();
			}

			if(Input.GetMouseButtonDown(0))
				OnNotifyTapScreen();
		}

		/// <summary>
		/// Dispatches on the tag of the hit object. Tags not listed are ignored.
		/// </summary>
		void FilterData(InputRaycastData inputData)
		{
			switch(inputData.Object.transform.tag)
			{
				case "TapZone":

					int taps = InputManager.Instance.GetLastFrameTaps(true);

					// Tap-and-hold on the totem earns nothing. Taps and the taps a swipe makes count, and each
					// tap counted by the input manager in the last frame produces one orb with its
					// own notification, glow and totem animation.
					if(inputData.Type != InputRaycastData.InputType.TapAndHold && taps > 0)
					{
						for(int i=0;i<taps;i++)
		               	{
							// GenerateResourceTap is called once per counted tap, and the amount
							// it returns is shown with two decimals above the totem.
							BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementOrb, BuilderHUDScreenController.ScreenController.TotemTransform.localPosition, "+"+GameBuilderManager.Instance.GenerateResourceTap().ToPrettyString(2));

							// All taps in one frame share the same unscaled time, so with three
							// taps only the first plays the sound.
							if(Time.unscaledTime - _lastOrbSoundTime > 0.2f)
							{
								_lastOrbSoundTime = Time.unscaledTime;
								AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioTapOrbs);
							}

							HorgrController.AddGlow();

							AnimTapTotem();
							OnNotifyTapZone();
						}
					}
					break;
				case "BuildingA":
					// Accepted only when the input is not a swipe, the production cooldown for A
					// has passed and building slot 0 is allowed. The rate is lowered by one at a
					// time, not halved, until affordable or 1: a rate of 8 that fails at 8 but
					// passes at 7 produces 7. The lowered value stays in _produceUnitRate for the
					// next doubling.
					if(inputData.Type != InputRaycastData.InputType.Swipe && (Time.time - _lastInputBuildingA > EconomyManager.GlobalParameters.BuilderAllyProductionFreq) && UserManager.Instance.AllowBuildings[0] == true)
					{
						SetProduceUnitRate(0);
						while(_produceUnitRate!=1 && GameBuilderManager.Instance.CanProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel, _produceUnitRate) == false)
						{
							_produceUnitRate--;
						}

						if(GameBuilderManager.Instance.CanProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel, _produceUnitRate))
						{
							BuilderHUDScreenController.ScreenController.ShowNotificationUnitGlow(GameBuilderManager.BuildingType.A);

							// The multiplier, building A's unit amount and the current building
							// cost are passed together; the manager does the production itself.
							GameBuilderManager.Instance.ProduceUnit(GameBuilderManager.BuildingType.A, _produceUnitRate, UserManager.Instance.UnitAAmount, EconomyManager.Instance.GetBuildingCostAtCurrentLevel(true));

							BuilderHUDScreenController.ScreenController.CheckEnableFightButton();

							AnimBuildingTap(0, true);

							OnNotifyTapGenerateBuilding();

							AudioManager.Instance.PlayAudio(Sounds.AudioTapHouse, false, 1f, 0f);
						}
						else
						{
							AnimBuildingTap(0, false);

							// A refusal with enough resources means the limit lies elsewhere, so
							// the troops-full text is shown; otherwise the not-enough-orbs text is
							// shown.
							if(GameBuilderManager.Instance.HaveResourcesToProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel))
							{
								BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementText, BuilderHUDScreenController.ScreenController.ShipIsFullTransform.localPosition, TextsInGameData.Instance.NO_MORE_TROOPS_BUILDER);
							}
							else
							{
								BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementText, BuilderHUDScreenController.ScreenController.ShipIsFullTransform.localPosition, TextsInGameData.Instance.NOT_ENOUGH_ORBS);
							}

							AudioManager.Instance.PlayAudio(Sounds.AudioTapHouseNo, false, 1f, 0f);
						}

						// Recorded on refused taps too, so a refused tap also starts the cooldown.
						_lastInputBuildingA = Time.time;
					}
					break;
				// Same flow as building A, using slot 1, building B's unit amount and its own
				// cooldown time.
				case "BuildingB":
					if(inputData.Type != InputRaycastData.InputType.Swipe && (Time.time - _lastInputBuildingB > EconomyManager.GlobalParameters.BuilderAllyProductionFreq)  && UserManager.Instance.AllowBuildings[1] == true)
					{	
						SetProduceUnitRate(1);
						while (_produceUnitRate != 1 && GameBuilderManager.Instance.CanProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel, _produceUnitRate) == false)
						{
							_produceUnitRate--;
						}

						if(GameBuilderManager.Instance.CanProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel, _produceUnitRate))
						{
							BuilderHUDScreenController.ScreenController.ShowNotificationUnitGlow(GameBuilderManager.BuildingType.B);

							GameBuilderManager.Instance.ProduceUnit(GameBuilderManager.BuildingType.B, _produceUnitRate, UserManager.Instance.UnitBAmount, EconomyManager.Instance.GetBuildingCostAtCurrentLevel(true));

							BuilderHUDScreenController.ScreenController.CheckEnableFightButton();

							AnimBuildingTap(1, true);

							OnNotifyTapGenerateBuilding();

							AudioManager.Instance.PlayAudio(Sounds.AudioTapHouse, false, 1f, 0f);
						}
						else
						{
							AnimBuildingTap(1, false);

							if(GameBuilderManager.Instance.HaveResourcesToProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel))
							{
								BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementText, BuilderHUDScreenController.ScreenController.ShipIsFullTransform.localPosition, TextsInGameData.Instance.NO_MORE_TROOPS_BUILDER);
							}
							else
							{
								BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementText, BuilderHUDScreenController.ScreenController.ShipIsFullTransform.localPosition, TextsInGameData.Instance.NOT_ENOUGH_ORBS);
							}

							AudioManager.Instance.PlayAudio(Sounds.AudioTapHouseNo, false, 1f, 0f);
						}

						_lastInputBuildingB = Time.time;
					}
					break;
				// Same flow as building A, using slot 2, building C's unit amount and its own
				// cooldown time.
				case "BuildingC":
					if(inputData.Type != InputRaycastData.InputType.Swipe && (Time.time - _lastInputBuildingC > EconomyManager.GlobalParameters.BuilderAllyProductionFreq)  && UserManager.Instance.AllowBuildings[2] == true)
					{
						SetProduceUnitRate(2);
						while (_produceUnitRate != 1 && GameBuilderManager.Instance.CanProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel, _produceUnitRate) == false)
						{
							_produceUnitRate--;
						}

						if(GameBuilderManager.Instance.CanProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel, _produceUnitRate))
						{
							BuilderHUDScreenController.ScreenController.ShowNotificationUnitGlow(GameBuilderManager.BuildingType.C);

							GameBuilderManager.Instance.ProduceUnit(GameBuilderManager.BuildingType.C, _produceUnitRate, UserManager.Instance.UnitCAmount, EconomyManager.Instance.GetBuildingCostAtCurrentLevel(true));

							BuilderHUDScreenController.ScreenController.CheckEnableFightButton();

							AnimBuildingTap(2, true);

							OnNotifyTapGenerateBuilding();

							AudioManager.Instance.PlayAudio(Sounds.AudioTapHouse, false, 1f, 0f);
						}
						else
						{
							AnimBuildingTap(2, false);

							if(GameBuilderManager.Instance.HaveResourcesToProduceUnit(UserManager.Instance.UnitsBuilding.CurrentLevel))
							{
								BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementText, BuilderHUDScreenController.ScreenController.ShipIsFullTransform.localPosition, TextsInGameData.Instance.NO_MORE_TROOPS_BUILDER);
							}
							else
							{
								BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementText, BuilderHUDScreenController.ScreenController.ShipIsFullTransform.localPosition, TextsInGameData.Instance.NOT_ENOUGH_ORBS);
							}

							AudioManager.Instance.PlayAudio(Sounds.AudioTapHouseNo, false, 1f, 0f);
						}

						_lastInputBuildingC = Time.time;
					}
					break;
				case "Ship":
					AudioManager.Instance.PlayAudio(Sounds.AudioTapDefault, false, 1f, 0f);
					break;
				case "Merchant":
					// Only a plain tap, and only in normal builder mode, opens the merchant; holds
					// and swipes do nothing.
					if(inputData.Type == InputRaycastData.InputType.Tap && GameBuilderManager.Instance.IsModeNormal())
					{
						GoToMerchant();
					}
					break;
				case "Crow":
					// Only a plain tap claims the crow reward.
					if(inputData.Type == InputRaycastData.InputType.Tap)
					{
						GameBuilderManager.Instance.GiveCrowReward();
					}
					break;
			}
		}

		int GetTempleStage()
		{
			return UserManager.Instance.Stage;
		}

		public bool IsLastTempleStageActive()
		{
			return _builderScreenView.IsLastTempleStageActive();
		}

		/// <summary>
		/// Integer division by the same 5 that GetHorgrStateChange returns: 12 bought perks give
		/// stage 2, so the two values must change together.
		/// </summary>
		public int GetHorgrStage()
		{
			return UserManager.Instance.GetNumberOfBoughtPerks()/5;
		}

		public int GetHorgrStateChange()
		{
			return  5; // the stage changes every 5 rune levels
		}

		/// <summary>
		/// The loop runs over the allow flags, but it skips indices past the renderer array and
		/// null renderers. Allowed buildings are tinted white and locked ones grey.
		/// </summary>
		void SetupSpritesAllowGenerationBuildings()
		{
			for (int i = 0; i < UserManager.Instance.AllowBuildings.Length; i++)
			{
				if(i < _builderScreenView.BuildingSpritesRender.Length && _builderScreenView.BuildingSpritesRender[i]!=null)
				{
					_builderScreenView.BuildingSpritesRender[i].color = UserManager.Instance.AllowBuildings[i] ? Color.white : Color.grey;
				}
			}
		}

		void OnNewMerchandiseHandler(object sender, EventArgs e)
		{
			if (GameBuilderManager.Instance.IsModeNormal())
			{
				_builderScreenView.MerchandantAnim.Play();
			}
		}
		/// <summary>
		/// Rewinding after stopping puts the animation back at its start for the next time
		/// merchandise arrives.
		/// </summary>
		void OnConsumedMerchandiseHandler(object sender, EventArgs e)
		{
			if (OfferingManager.Instance.CurrentOffers <= 0) //On consume when no merchandise left stops the Cork animation
			{
				_builderScreenView.MerchandantAnim.Stop();
				_builderScreenView.MerchandantAnim.Rewind();
			}
		}

		/// <summary>
		/// Each notifier raises its event only when it has subscribers.
		/// </summary>
		void OnNotifyTapScreen()
		{
			if(OnTapScreen!=null)
				OnTapScreen();
		}

		void OnNotifyTapZone()
		{
			if(OnTapZone != null)
				OnTapZone();
		}
		
		void OnNotifyTapGenerateBuilding()
		{
			if(OnTapGenerateBuilding!=null)
				OnTapGenerateBuilding();
		}

		/// <summary>
		/// Animates only while the last temple stage is not active, no prestige has been done, and
		/// the stage differs from the one shown. The stored stage changes only when it animates.
		/// </summary>
		public void UpdateTemple()
		{
			int newStage = GetTempleStage();
			if (!IsLastTempleStageActive() && UserManager.Instance.NumPrestigeDone == 0 && _currentTempleStage != newStage)
			{
				_builderScreenView.AnimateSetTempleStage(newStage);
				_currentTempleStage = newStage;
			}
		}

		/// <summary>
		/// Writes the mode and prefight flag onto the builder manager, which later decides the
		/// battle mode in SwitchToBattleScene.
		/// </summary>
		public void ConfigureBuilder(GameBuilderManager.BuilderMode mode, bool enablePrefight)
		{
			GameBuilderManager.Instance.SetMode(mode);
			GameBuilderManager.Instance.EnablePrefight = enablePrefight;
		}

		public void PlayPrefightToSea()
        {
			_builderScreenView.CamAnim.Play("PrefightToSea");
        }

		public void PlayPrefightToBuilder()
		{
			_builderScreenView.CamAnim.Play("PrefightToBuilder");
		}

		/// <summary>
		/// Ignored while the screen manager is in a transition or loading state. Otherwise it
		/// replaces all screens with the merchant, using 60 as the first show parameter.
		/// </summary>
		public void GoToMerchant()
		{
			if(!ScreenManager.Instance.IsInTransitionOrLoadingState())
			{
				ScreenManager.Instance.ShowScreen(BuilderMerchantScreenController.ScreenController, new ScreenManager.ShowParameters(60, 0, 0, true, ScreenManager.ShowMode.ReplaceAll, 0, null));
			}
		}

		/// <summary>
		/// Starts the camera move and the asynchronous prefight load, then moves the manager to
		/// GoToPrefight. Update waits for the camera animation to end before showing the prefight
		/// screen. Nothing happens during a screen transition or load.
		/// </summary>
		public void GoToPrefight()
		{
			if(!ScreenManager.Instance.IsInTransitionOrLoadingState())
			{
				if(_builderScreenView.CamAnim != null)
				{
					_builderScreenView.CamAnim.Play("BuilderToPrefight");		
				}

				ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderPrefightScreenController>();
				GameBuilderManager.Instance.StartGoToPrefight();

			}
		}

		public void ActivateTempleMask()
		{
			_builderScreenView.TempleMask.SetActive(true);
		}

		public void DesativateTempleMask()
		{
			_builderScreenView.TempleMask.SetActive(false);
		}

		/// <summary>
		/// Built once and reused on later activations. It copies the first NumberOfVillagers
		/// positions of the view's list in order, so that list must hold at least that many or
		/// indexing throws.
		/// </summary>
		void InitBuilderVillagersSpawnPositions()
		{
			if(_builderVillagersSpawnPositions == null)
			{
				_builderVillagersSpawnPositions = new List<Vector3>();

				int numVillagers = EconomyManager.GlobalParameters.NumberOfVillagers;
				
				List<Vector3> positions = _builderScreenView.BuilderVillagerPositions;
				
				for(int i = 0; i < numVillagers; i++)
				{
					_builderVillagersSpawnPositions.Add(positions[i]);
				}
			}
		}

		/// <summary>
		/// The camera's local position is zeroed on every activation. The reward screen is shown
		/// whenever GiveReward is set, on the first start as well as later ones, after the
		/// offline-earnings check.
		/// </summary>
		void CheckStart()
		{
			_builderScreenView.Camera.transform.localPosition = Vector3.zero;

			if(_isFirstTimeBuilder)
			{
				GameBuilderManager.Instance.CheckForOfflineEarnings(true);

				_isFirstTimeBuilder = false;
			}
			else
			{
				GameBuilderManager.Instance.CheckForOfflineEarnings(false);

				if (!UserManager.Instance.GiveReward)
				{
					NotifyOnNoRewardBattle();
				}
			}			

			if (UserManager.Instance.GiveReward)
			{
				ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderRewardScreenController>();
				ScreenManager.Instance.ShowScreen(BuilderRewardScreenController.ScreenController, new ScreenManager.ShowParameters(70, 0, 0, true, ScreenManager.ShowMode.ReplaceAll, 0, null));
			}
		}

		/// <summary>
		/// Once the timer reaches 5 seconds and the HUD reports the balance showing, it restarts
		/// from 0 before this frame's delta is added: at 5.01 with a 0.016 delta it becomes 0.016.
		/// If the balance is not showing, the timer keeps growing.
		/// </summary>
		void UpdateBalance(float incSeconds)
		{
			if(_balanceCountDownActive)
			{
				if(_balanceTime >= 5f)
				{
					if(BuilderHUDScreenController.ScreenController.IsBalanceShowing)
					{
						_balanceTime = 0;
					}
				}

				_balanceTime += incSeconds;
			}
		}

		/// <summary>
		/// Each tween starts only if the same kind is not already running on that image, so rapid
		/// taps do not stack. The HUD icon is found by child index, so the widget's children must
		/// be ordered A, B, C. Success pulses the sprite to 1.1× and the icon up to 2× over 0.15 s.
		/// Failure shakes the sprite 0.5 units right and the icon 50 units up over 0.05 s.
		/// </summary>
		void AnimBuildingTap(int indexBuilding, bool canProduce)
		{
			if(canProduce)
			{
				if(TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.HasScaleCurve(BuildingSprites[indexBuilding].GetComponent<Image>()) == false)
				{
					float auxDuration = 0.15f;
					TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.NewScaleCurve(BuildingSprites[indexBuilding].GetComponent<Image>(), Vector3.one, 1.1f * Vector3.one, auxDuration, TweenManager.Easing.EaseInOutQuad, 0, TweenManager.LoopMode.PingPong, auxDuration);
				}

				// Anim indicator BuildingIcon
				Transform widgetElement = BuilderHUDScreenController.ScreenController.BuildingCharactersWidget.transform.GetChild(indexBuilding);
				if(TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.HasScaleCurve(widgetElement.GetComponent<Image>()) == false)
				{
					float auxDuration = 0.15f;
					TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.NewScaleCurve(widgetElement.GetComponent<Image>(), BuilderHUDScreenController.ScreenController.BuildingCharacterAnimSize * Vector3.one, 2*Vector3.one, auxDuration, TweenManager.Easing.EaseInOutQuad, 0, TweenManager.LoopMode.PingPong, auxDuration);
				}
			}
			else
			{
				if(TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.HasPositionCurve(BuildingSprites[indexBuilding].GetComponent<Image>()) == false)
	            {
					float auxDuration = 0.05f;
					TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.NewPositionCurve(BuildingSprites[indexBuilding].GetComponent<Image>(), BuildingSprites[indexBuilding].localPosition, BuildingSprites[indexBuilding].localPosition + 0.5f*Vector3.right, auxDuration, TweenManager.Easing.EaseInOutQuad, 0, TweenManager.LoopMode.PingPong, 4f * auxDuration);
	            }	

				// Anim indicator BuildingIcon
				Transform widgetElement = BuilderHUDScreenController.ScreenController.BuildingCharactersWidget.transform.GetChild(indexBuilding);
				if(TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.HasPositionCurve(widgetElement.GetComponent<Image>()) == false)
	            {
					float auxDuration = 0.05f;
					TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.NewPositionCurve(widgetElement.GetComponent<Image>(), widgetElement.localPosition, widgetElement.localPosition + 50*Vector3.up, auxDuration, TweenManager.Easing.EaseInOutQuad, 0, TweenManager.LoopMode.PingPong, 4f * auxDuration);
	            }
			}
		}

		/// <summary>
		/// Uses the same 0.15 s scale pulse as a building. While a combo level is above 0, each tap
		/// adds that many runes.
		/// </summary>
		void AnimTapTotem()
		{
			if(TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.HasScaleCurve(TotemTransform.GetComponent<Image>()) == false)
            {
				float auxDuration = 0.15f;
				TaldeNor.DesignPatterns.Singleton<TweenManager>.Instance.NewScaleCurve(TotemTransform.GetComponent<Image>(), Vector3.one, 1.1f * Vector3.one, auxDuration, TweenManager.Easing.EaseInOutQuad, 0, TweenManager.LoopMode.PingPong, auxDuration);
            }	

			if(GameBuilderManager.Instance.ComboTotemManager.ComboLv > 0)
			{
				HorgrController.AddRunes(GameBuilderManager.Instance.ComboTotemManager.ComboLv);
			}
		}

		/// <summary>
		/// Called only on accepted building inputs. The first input or a change of building
		/// restarts at 1. After that, each accepted input more than 1 second after the last
		/// doubling doubles the rate. Holding A with accepted inputs at 0, 1.2 and 2.3 seconds
		/// gives rates 1, 2 and 4, before FilterData's lowering.
		/// </summary>
		void SetProduceUnitRate(int buildingType)
		{
			if(_produceUnitIncreaseRateLastTime == 0 || _lastProduceUnitBuildingType != buildingType)
			{
				ResetProduceUnitRate();

				_produceUnitIncreaseRateLastTime = Time.time;
				_lastProduceUnitBuildingType = buildingType;
			}
			else if(Time.time - _produceUnitIncreaseRateLastTime > 1)
			{
				_produceUnitRate *= 2;
				_produceUnitIncreaseRateLastTime = Time.time;
			}
		}

		/// <summary>
		/// A start time of 0 marks that no streak is running, which SetProduceUnitRate checks.
		/// </summary>
		void ResetProduceUnitRate()
		{
			_produceUnitIncreaseRateLastTime = 0;
			_produceUnitRate = 1;
		}

        /// <summary>
        /// Raised with EventArgs.Empty and only when it has subscribers.
        /// </summary>
        private void NotifyOnNoRewardBattle()
        {
            if (OnNoRewardBattle != null)
            {
                OnNoRewardBattle(this, EventArgs.Empty);
            }
        }
	}
}
