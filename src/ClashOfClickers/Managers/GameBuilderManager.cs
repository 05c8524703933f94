/*
 * Runs the builder phase of the game as a single shared component: it tracks the phase state,
 * wires up the spawn managers attached to the same GameObject, and turns frame time, taps and time
 * away into Resource1. The caller calls Init once, then StartPlaying, then UpdatePlaying every
 * frame while playing, moves through the prefight and transition setters, and finishes with
 * EndGame. Unit production and removal go through UnitsBuilding, UserManager weights, the HUD, the
 * prefight screen and audio, and each change can refresh a 0–100 balance percentage that drives a
 * UI marker and a difficulty label. Player data lives on the UserManager and EconomyManager
 * singletons; LastBuilderSessionDate is written on pause or quit and later read to pay offline and
 * resumed production. Many events are relayed to UI listeners through small Notify methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using ClashOfClickers.Pooling;
using ClashOfClickers.UI;
using static ClashOfClickers.UI.BuilderScreenController;

namespace ClashOfClickers.Managers
{
	/// <summary>
	/// Init fetches its spawn and villager managers with GetComponent on this object, so they must
	/// sit on the same GameObject or those fields stay null.
	/// </summary>
	public class GameBuilderManager : Singleton<GameBuilderManager>
	{
        /// <summary>
        /// Starts as Stopped. StartPlaying and ResumePlaying set Playing, StartGoToPrefight and
        /// StartPrefight set the prefight states, StartPreTransition and StartPostTransition set
        /// the transition states, and EndGame sets Stopped.
        /// </summary>
        public enum GameBuilderState { Playing, GoToPrefight, Prefight, PreTransition, PostTransition, Stopped };
        public enum BuilderMode { Normal, FirstBattleFtue, OtherBattleFtue };
        /// <summary>
        /// The three unit and building kinds; each case of ProduceUnit and UnProduceUnit picks a
        /// pooled ally type and a UserManager weight from it.
        /// </summary>
        public enum BuildingType { A, B, C };
        /// <summary>
        /// Result bands of GetUnitDifficulty, which are set by the unit type's weight.
        /// </summary>
        public enum UnitDifficulty { Advantage, Neutral, Disadvantage };

        /// <summary>
        /// Starting as Stopped means a pause or quit before StartPlaying does not write the session
        /// date.
        /// </summary>
        private GameBuilderState _gameBuilderState = GameBuilderState.Stopped;

        private BuilderVillagersSpawnManager _villagersSpawnManager;

        private BuilderAlliesSpawnManager _builderAlliesSpawnManager;
        private NotificationSpawnManager _notificationSpawnManager;
        private BuilderVillagersManager _builderVillagersManager;
        private FXBuilderSpawnManager _fxBuilderVillagersManager;
        private BuilderCrowRewardSpawnManager _builderCrowRewardSpawnManager;

        /// <summary>
        /// Frame-time accumulator for UpdatePassiveResourceProduction. It is reset to zero each
        /// time a passive payout fires.
        /// </summary>
        private float _passiveResourceProductionTime;

        private UnitsBuilding _unitsBuilding;

        private Ship _ship;

        private ComboManager _comboTotemManager;

        /// <summary>
        /// Cached result of UpdateBalancePercentage, always clamped to 0–100. The SetBalanceSignal
        /// and SetBalanceText methods read it, and only the SetBalanceSignal overloads refresh it
        /// first.
        /// </summary>
        private float _balancePercentage;

        private BuilderMode _builderMode;

        /// <summary>
        /// Only stored and returned here, through EnablePrefight.
        /// </summary>
        private bool _enablePrefight;

        /// <summary>
        /// Time.unscaledTime of the last unit-creation sound. It is set to 0 by Init, so the first
        /// production after 0.6 seconds of app time can play a sound.
        /// </summary>
        private float _secondsLastUnitSound;

        /// <summary>
        /// When true, CanProduceUnit skips the Resource1 check and ProduceUnit may produce at zero
        /// cost.
        /// </summary>
        private bool _freeUnitProduction;

        public GameBuilderState State
        {
            get { return this._gameBuilderState; }
        }

        public Camera Camera
        {
            // Camera, TapZone, Totem and TotemTransform read through to
            // BuilderScreenController.ScreenController on every get, so they follow whatever that
            // controller currently holds.
            get { return BuilderScreenController.ScreenController.Camera; }
        }

        public Transform TapZone
        {
            get { return BuilderScreenController.ScreenController.TapZone; }
        }

        public Transform Totem
        {
            get { return BuilderScreenController.ScreenController.Totem; }
        }

        public Transform TotemTransform
        {
            get { return BuilderScreenController.ScreenController.TotemTransform; }
        }

        public UnitsBuilding UnitsBuilding
        {
            get { return this._unitsBuilding; }
        }

        public Ship Ship
        {
            get { return this._ship; }
        }

        public float BalancePercentage
        {
            get { return this._balancePercentage; }
        }

        public BuilderVillagersManager BuilderVillagersManager
        {
            get { return this._builderVillagersManager; }
        }

        public ComboManager ComboTotemManager
        {
            get { return this._comboTotemManager; }
        }

        public NotificationSpawnManager NotificationSpawnManager
        {
            get { return this._notificationSpawnManager; }
        }

        public BuilderCrowRewardSpawnManager BuilderCrowRewardSpawnManager
        {
            get { return this._builderCrowRewardSpawnManager; }
        }

		public bool EnablePrefight
		{
			get{ return this._enablePrefight; }
			set{ this._enablePrefight = value; }
		}

		public GameBuilderManager ()
		{			
		}

        /// <summary>
        /// The mode is read by CheckForOfflineEarnings, which pays offline earnings only in Normal
        /// mode.
        /// </summary>
        public void SetMode(BuilderMode mode)
        {
            this._builderMode = mode;
        }

        public bool IsModeNormal()
        {
            return this._builderMode == BuilderMode.Normal;
        }

        public bool IsModeFirstBattleFtue()
        {
            return this._builderMode == BuilderMode.FirstBattleFtue;
        }

        public bool IsModeOtherBattleFtue()
        {
            return this._builderMode == BuilderMode.OtherBattleFtue;
        }

        void Start()
        {
        }

        /// <summary>
        /// Only going into the background is handled, by running the quit logic; coming back to the
        /// foreground does nothing here.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused)
                OnApplicationQuit();
        }

        // The builder session ends when the app goes to the background or quits, so offline time
        // counts from then; in battle it ended when the battle began.
        void OnApplicationQuit()
        {
            // Only the playing and prefight states save. In PreTransition, PostTransition and
            // Stopped, the stored session date is left unchanged.
            if (this._gameBuilderState == GameBuilderState.Playing || this._gameBuilderState == GameBuilderState.GoToPrefight || this._gameBuilderState == GameBuilderState.Prefight)
            {
                Singleton<UserManager>.Instance.LastBuilderSessionDate = TimeUtil.Instance.Now();
                Singleton<UserManager>.Instance.SavePlayerData();
            }
        }

        // Public Events

        public delegate void AllowGenerationBuilderMenuHandler (object sender, EventArgs e);
        /// <summary>
        /// Every event below is raised through a matching Notify method, which checks for
        /// subscribers first, because invoking an event with none throws a NullReferenceException.
        /// </summary>
        public event AllowGenerationBuilderMenuHandler OnAllowBuilderMenu;

        public delegate void AllowGenerationBuildingsEventHandler (object sender, EventArgs e);
        public event AllowGenerationBuildingsEventHandler OnAllowGenerationOnBuildings;

        // Notification in Builder Menu
        public delegate void NotificationBuilderMenuHandler (object sender, EventArgs e);
        public event NotificationBuilderMenuHandler OnNotificationBuilderMenu;

        // Board Builder Unit
        public delegate void BoardBuilderAllyEventHandler(BuilderUnits sender, EventArgs e);
		public event BoardBuilderAllyEventHandler OnBoardBuilderAlly;

        public delegate void CancelBuilderAllyEventHandler();
        public event CancelBuilderAllyEventHandler OnCancelBuilderAlly;

        // Orb generation
        public delegate void VisualGenerationOrbEventHandler(CocInt numberOrbs);
		public event VisualGenerationOrbEventHandler OnVisualGenerationOrb;

        public delegate void BigOrbGenerationEventHandler(CocInt numberOrbs);
        public event BigOrbGenerationEventHandler OnBigOrbGeneration;

        public delegate void BigC2GenerationEventHandler(CocInt numberOrbs);
        public event BigC2GenerationEventHandler OnBigC2Generation;

        // Produce unit, enable button next time
        public delegate void CanProduceUnitNextTimeEventHandler(bool canProduceUnitNextTime);
		public event CanProduceUnitNextTimeEventHandler OnCanProduceUnitNextTime;

	    //Start breaking totem
	    public delegate void StartBreakingTotemEventHandler(object sender, EventArgs e);
	    public event StartBreakingTotemEventHandler OnStartBreakingTotem;

        public delegate void CloseRewardEventHandler(object sender, EventArgs e);
        public event CloseRewardEventHandler OnCloseReward;

        // Unit Produce Event
        public delegate void ProduceUnitsEventHandler (object sender, EventArgs e);
		public event ProduceUnitsEventHandler OnProduceUnits;

		// Prestige
		public delegate void PrestigeEventHandler (object sender, EventArgs e);
		public event PrestigeEventHandler OnPrestige;

		// Crow end
		public delegate void CrowEventHandler (Crow sender, EventArgs e);
		public event CrowEventHandler OnCrowEnd;

        public delegate void PrefightActiveEventHandler(object sender, EventArgs e);
        public event PrefightActiveEventHandler OnPrefightActive;

        public delegate void PrestigeStartAnimEventHandler (object sender, EventArgs e);
		public event PrestigeStartAnimEventHandler OnPrestigeStartAnim;

		public delegate void PrestigeEndAnimEventHandler (object sender, EventArgs e);
		public event PrestigeEndAnimEventHandler OnPrestigeEndAnim;

		// Service events
		public delegate void UpdateStarterPackEventHandler (GameBuilderManager GameBuilderManager, EventArgs e);
		public event UpdateStarterPackEventHandler OnUpdateStarterPack;

        public delegate void OnCloseShopPageEventHandler(BuilderShopMainScreenView.ShopPages page);
        public event OnCloseShopPageEventHandler OnCloseShopPage;

        public delegate void OnCloseUpgradesMenuEventHandler();
        public event OnCloseUpgradesMenuEventHandler OnCloseUpgradesMenu;

        public delegate void OnOpenUpgradesMenuEventHandler();
        public event OnCloseUpgradesMenuEventHandler OnOpenUpgradesMenu;
	

        /// <summary>
        /// Must run before StartPlaying, since every manager call there goes through the fields set
        /// here. It also resets the combo manager, the units building, the ship, the sound timer,
        /// the balance and the free-production flag.
        /// </summary>
        public void Init()
        {
            this._villagersSpawnManager = this.GetComponent<BuilderVillagersSpawnManager>();
            this._builderAlliesSpawnManager = this.GetComponent<BuilderAlliesSpawnManager>();
            this._notificationSpawnManager = this.GetComponent<NotificationSpawnManager>();
            this._builderCrowRewardSpawnManager = this.GetComponent<BuilderCrowRewardSpawnManager>();
            this._fxBuilderVillagersManager = this.GetComponent<FXBuilderSpawnManager>();
            this._builderVillagersManager = this.GetComponent<BuilderVillagersManager>();
            this._comboTotemManager = new ComboManager(ComboManager.ComboType.Totem);
            this._unitsBuilding = new UnitsBuilding();
            this._ship = new Ship();
            this._secondsLastUnitSound = 0;
            this._balancePercentage = 0f;
            this._freeUnitProduction = false;
        }

        /// <summary>
        /// Called once per frame while playing. The combo is updated before passive production, so
        /// the payout uses this frame's combo level.
        /// </summary>
        public void UpdatePlaying(float incSeconds)
        {
            this._comboTotemManager.UpdateCombo();

            this.UpdatePassiveResourceProduction();

            // Special offer timer
            if (Singleton<EconomyManager>.Instance.IsStarterPackActive)
                this.NotifyUpdateStarterPack();
        }

        /// <summary>
        /// Unit weights are recomputed before the state is set and before the spawn managers start.
        /// </summary>
        public void StartPlaying()
        {
            // GetUnitDifficulty reads these weights, and ProduceUnit and UnProduceUnit later
            // adjust them.
            Singleton<UserManager>.Instance.CalculateUnitsWeight();
            this._gameBuilderState = GameBuilderState.Playing;

            this._builderAlliesSpawnManager.Init();
            this._builderAlliesSpawnManager.AddListeners();

            this._villagersSpawnManager.Init();
            // Villagers are spawned before BuilderVillagersManager.Init, because that call
            // receives the spawned list together with the count of bought upgrades.
            this._villagersSpawnManager.SpawnAll(BuilderScreenController.ScreenController.BuilderVillagersSpawnPositions);
            this._builderVillagersManager.Init(this._villagersSpawnManager.GetCurrentBuilderVillagersSpawns(), Singleton<UserManager>.Instance.GetNumberOfBoughtUpgrades());

            this._notificationSpawnManager.Init();
            this._builderCrowRewardSpawnManager.Init();

            this._fxBuilderVillagersManager.Init();
            // The ally and FX listeners added here are removed in StartPreTransition, so each
            // StartPlaying is paired with one removal.
            this._fxBuilderVillagersManager.AddListeners();

            this._comboTotemManager.Init();
        }

        /// <summary>
        /// Forwards to the villagers manager. ResetBuilderVillagers below sets the active count
        /// back to 0.
        /// </summary>
        public void ActivateNewBuilderVillager()
        {
            this._builderVillagersManager.ActivateNewVillager();
        }

        public void ResetBuilderVillagers()
        {
            this._builderVillagersManager.InitActivateVillagers(0);
        }

        public void UpdatePreTransition(float incSeconds)
        {
        }

        public void UpdatePostTransition(float incSeconds)
        {
        }

        /// <summary>
        /// Leaves Playing for the transition and detaches the ally and FX listeners that
        /// StartPlaying attached.
        /// </summary>
        public void StartPreTransition()
        {
            this._gameBuilderState = GameBuilderState.PreTransition;

            // Unit death FX listeners remove
            this._builderAlliesSpawnManager.RemoveListeners();
            this._fxBuilderVillagersManager.RemoveListeners();
        }

        public void StartPostTransition()
        {
            // Pays the production owed since LastBuilderSessionDate before the state changes to
            // PostTransition.
            this.ResumePassiveResourceProduction();

            this._gameBuilderState = GameBuilderState.PostTransition;
        }

        public void StartGoToPrefight()
        {
            this._gameBuilderState = GameBuilderState.GoToPrefight;
        }

        public void StartPrefight()
        {
            this._gameBuilderState = GameBuilderState.Prefight;
        }

        public void ResumePlaying()
        {
            this._gameBuilderState = GameBuilderState.Playing;
        }

        /// <summary>
        /// After this, the state is Stopped, so OnApplicationQuit no longer saves the session date.
        /// The notification spawn manager is not released here.
        /// </summary>
        public void EndGame()
        {
            this._gameBuilderState = GameBuilderState.Stopped;

            this._builderAlliesSpawnManager.ReleaseAll();
            this._villagersSpawnManager.ReleaseAll();
            this._fxBuilderVillagersManager.ReleaseAll();
            this._builderCrowRewardSpawnManager.ReleaseAll();
        }

        /// <summary>
        /// Returns a multiplier for two building types. A UserManager affinity wins with 1.5, even
        /// if both types are the same; otherwise a same-type pair gives 1 and any other pair gives
        /// 0.5. Example: if ArquetypeAffinity(A, B) is false, (A, B) gives 0.5 and (B, B) gives 1.
        /// </summary>
        public float GetAffinityPercentage(BuildingType arq1, BuildingType arq2)
        {
            if (Singleton<UserManager>.Instance.ArquetypeAffinity(arq1, arq2))
            {
                return 1.5f;
            }
            else if ((arq1 == BuildingType.A && arq2 == BuildingType.A)
                     || (arq1 == BuildingType.B && arq2 == BuildingType.B)
                     || (arq1 == BuildingType.C && arq2 == BuildingType.C))
            {
                return 1f;
            }
            else
            {
                return 0.5f;
            }
        }

		/// <summary>
		/// Places the marker along a bar after refreshing the balance. The marker's x is the
		/// balance share of the bar width minus the marker's own width, and y is 0.
		/// </summary>
		public void SetBalanceSignal(GameObject balanceBar, RectTransform balanceSignal)
		{
            UpdateBalancePercentage();

			float width = balanceBar.GetComponent<RectTransform> ().rect.width;
			Vector2 anchorPosition = Vector3.zero;
			// Example: bar 400 wide, balance 25, marker 20 wide gives x = 25 * 400 / 100 - 20 =
			// 80.
			anchorPosition.x = this._balancePercentage * width / 100f - balanceSignal.GetComponent<RectTransform> ().rect.width;
			balanceSignal.anchoredPosition = anchorPosition;
		}

        /// <summary>
        /// Needs at least two anchors. The marker is placed between the first and second anchors in
        /// proportion to the balance: 0 puts it on the first, 100 on the second, and 50 halfway.
        /// </summary>
        public void SetBalanceSignal(RectTransform[] signalBalanceanchors, RectTransform balanceSignal)
        {
            UpdateBalancePercentage();

			var position =    signalBalanceanchors [0].rect.position;
			// Vector3.Lerp clamps its factor to 0–1, and the balance is already clamped to 0–100,
			// so the marker stays on the segment between the two anchors.
			position = Vector3.Lerp (signalBalanceanchors [0].anchoredPosition, signalBalanceanchors [1].anchoredPosition, this._balancePercentage / 100f);
			balanceSignal.anchoredPosition = position;
		}

		/// <summary>
		/// Maps the cached balance to one of three labels (red, yellow, green) and does not refresh
		/// the balance first. With limits ordered HardLimit ≤ MediumLimit ≤ 100, every clamped
		/// value falls into one band; if the limits are out of order, some values match no band and
		/// the text and color stay as they were.
		/// </summary>
		public void SetBalanceText(Text difficultyText, bool changeColor)
        {
            // Bands: [0, Hard] gives DIFFICULTY_3, (Hard, Medium] gives DIFFICULTY_2, and (Medium,
            // 100] gives DIFFICULTY_1.
            if (this._balancePercentage >= 0f && this._balancePercentage <= EconomyManager.GlobalParameters.BalanceBar_HardLimit)
            {
                difficultyText.text = TextsInGameData.Instance.DIFFICULTY_3;

                if (changeColor)
                    difficultyText.color = new Color(1, 0.0f, 0);
            }
            else if (this._balancePercentage > EconomyManager.GlobalParameters.BalanceBar_HardLimit && this._balancePercentage <= EconomyManager.GlobalParameters.BalanceBar_MediumLimit)
            {
                difficultyText.text = TextsInGameData.Instance.DIFFICULTY_2;

                if (changeColor)
                    difficultyText.color = Color.yellow;
            }
            else if (this._balancePercentage > EconomyManager.GlobalParameters.BalanceBar_MediumLimit && this._balancePercentage <= 100f)
            {
                difficultyText.text = TextsInGameData.Instance.DIFFICULTY_1;

                if (changeColor)
                    difficultyText.color = Color.green;
            }
        }

        /// <summary>
        /// Computes 50 × enemy power / ally power, clamped to 0–100, so equal power gives 50.
        /// Example: enemy 30, ally 60 gives 25; enemy 300, ally 100 gives 150, which is clamped to
        /// 100.
        /// </summary>
        public void UpdateBalancePercentage()
        {
            // These starting values pass through by ref. They are what the computation sees for
            // any value GetPowerInBattle leaves unassigned.
            CocInt enemyPower = new CocInt(0);
            CocInt allyPower = new CocInt(1);

            Singleton<EconomyManager>.Instance.GetPowerInBattle(ref enemyPower, ref allyPower);

            try
            {
                // Zero ally power would mean dividing by zero, so it goes straight to the top of
                // the range.
                if (allyPower.Equals(new CocInt(0)))
                {
                    this._balancePercentage = 100f;
                }
                else
                {
                    // The CocInt quotient is converted to float by formatting it as text and
                    // parsing that text.
                    this._balancePercentage = float.Parse((50f * enemyPower / allyPower).ToString());
                }
            }
            // Workaround
            // When a CocInt is too big, it generates an overflow
            catch (OverflowException)
            {
                // Falls back to comparing digit counts of the two values' text. Example: a 9-digit
                // enemy against a 6-digit ally gives 100, while equal lengths or a longer ally
                // value give 0.
                if (enemyPower.ToString().Length > allyPower.ToString().Length)
                {
                    this._balancePercentage = 100f;
                }
                else
                {
                    this._balancePercentage = 0f;
                }
            }
            finally
            {
                // Runs on every path, including the fallback, so the cached value is always within
                // 0–100.
                this._balancePercentage = Mathf.Clamp(this._balancePercentage, 0, 100);
            }
        }

        public bool CanGoToFight()
        {
            return Singleton<UserManager>.Instance.HasUnits();
        }

        /// <summary>
        /// True only when Strength is strictly above GoFight_Percent percent of the ship's current
        /// capacity. Example: GoFight_Percent 60 and capacity 200 need a Strength above 120.
        /// </summary>
        public bool CanMarkShipAsReady()
        {
            return (Singleton<UserManager>.Instance.Strength > (EconomyManager.GlobalParameters.GoFight_Percent * Singleton<EconomyManager>.Instance.GetShipStrengthCurrentLevel() * 0.01f));
        }

		public bool CanProduceUnit(int buildingLevel, int unitAmount)
		{           
            // Both conditions must hold. Either Resource1 covers unitAmount times the current
            // building cost, or free production is on; and adding unitAmount to Strength must not
            // exceed ship capacity. Example: Strength 95 and capacity 100 allow 5 units but not 6.
            return ((Singleton<UserManager>.Instance.Resource1 >= Singleton<EconomyManager>.Instance.GetBuildingCostAtCurrentLevel(true) * unitAmount || this._freeUnitProduction) &&
                    ((Singleton<UserManager>.Instance.Strength + unitAmount) <= Singleton<EconomyManager>.Instance.GetShipStrengthCurrentLevel()));
		}

		public bool HaveResourcesToProduceUnit(int buildingLevel)
		{
			return Singleton<UserManager>.Instance.Resource1 >= Singleton<EconomyManager>.Instance.GetBuildingCostAtCurrentLevel (true);
		}

		/// <summary>
		/// The three cases differ only in the UserManager weight and the pooled ally type. Each one
		/// produces through UnitsBuilding, adds weight, spawns one board ally whatever the amount,
		/// raises OnProduceUnits, refreshes the HUD, and restarts the balance countdown.
		/// </summary>
		public void ProduceUnit(BuildingType type, int amount, int previousAmount, CocInt prodResource1, int strengthUnit = 1)
        {
            switch (type)
            {
                case BuildingType.A:

                    // During free production with no Resource1 left, the cost passed to Produce is
                    // zero; otherwise the units' cost is capped at the current Resource1.
                    if (!this._freeUnitProduction || Singleton<UserManager>.Instance.Resource1 > new CocInt(0))
                    {              
                        // CompareTo returning 1 means Resource1 is strictly greater than the units'
                        // cost, so exactly equal funds take the else branch, which passes each unit
                        // its share of Resource1: the same value.
                        if (Singleton<UserManager>.Instance.Resource1.CompareTo(prodResource1 * amount) == 1)
                        {
                            // Example: Resource1 100, per-unit cost 30 and amount 3 give a total
                            // of 90 < 100, so 30 per unit is passed. With Resource1 80, each unit
                            // is passed 80 / 3 instead.
                            this._unitsBuilding.Produce(type, amount, prodResource1, strengthUnit * amount);
                        }
                        else
                        {
                            this._unitsBuilding.Produce(type, amount, Singleton<UserManager>.Instance.Resource1 / amount, strengthUnit * amount);
                        }
                    }
                    else
                    {
                        this._unitsBuilding.Produce(type, amount, new CocInt(0), strengthUnit * amount);
                    }

                    // Weight grows by amount units of this type's weight, and UnProduceUnit
                    // subtracts the same amount.
                    Singleton<UserManager>.Instance.ModifyTotalUnitsWeight(amount, Singleton<UserManager>.Instance.UnitAWeight);

                    // Board unit
                    this._builderAlliesSpawnManager.Spawn(PoolObjType.BuilderAllyA);

                    this.NotifyOnProduceUnits(this, EventArgs.Empty);

                    // The HUD gets the strength change for this batch and the new total, followed
                    // by the balance marker refresh.
                    BuilderHUDScreenController.ScreenController.UpdateStrength(strengthUnit * amount, Singleton<UserManager>.Instance.Strength, 0.5f);
                    BuilderHUDScreenController.ScreenController.UpdateBalanceSignal();
                    // The balance timer is reset and then the countdown is restarted, so every
                    // production starts it again from the beginning.
                    BuilderScreenController.ScreenController.ResetBalanceTime();
                    BuilderScreenController.ScreenController.ActivateBalanceCountDown();
                    break;

                case BuildingType.B:

                    if (!this._freeUnitProduction || Singleton<UserManager>.Instance.Resource1 > new CocInt(0))
                    {
                        if (Singleton<UserManager>.Instance.Resource1.CompareTo(prodResource1 * amount) == 1)
                        {
                            this._unitsBuilding.Produce(type, amount, prodResource1, strengthUnit * amount);
                        }
                        else
                        {
                            this._unitsBuilding.Produce(type, amount, Singleton<UserManager>.Instance.Resource1 / amount, strengthUnit * amount);
                        }
                    }
                    else
                    {
                        this._unitsBuilding.Produce(type, amount, new CocInt(0), strengthUnit * amount);
                    }

                    Singleton<UserManager>.Instance.ModifyTotalUnitsWeight(amount, Singleton<UserManager>.Instance.UnitBWeight);

                    // Board unit
                    this._builderAlliesSpawnManager.Spawn(PoolObjType.BuilderAllyB);

                    this.NotifyOnProduceUnits(this, EventArgs.Empty);

                    BuilderHUDScreenController.ScreenController.UpdateStrength (strengthUnit * amount, Singleton<UserManager>.Instance.Strength, 0.5f);
                    BuilderHUDScreenController.ScreenController.UpdateBalanceSignal ();
                    BuilderScreenController.ScreenController.ResetBalanceTime();
                    BuilderScreenController.ScreenController.ActivateBalanceCountDown();
                    break;

                case BuildingType.C:

                    if (!this._freeUnitProduction || Singleton<UserManager>.Instance.Resource1 > new CocInt(0))
                    {
                        if (Singleton<UserManager>.Instance.Resource1.CompareTo(prodResource1 * amount) == 1)
                        {
                            this._unitsBuilding.Produce(type, amount, prodResource1, strengthUnit * amount);
                        }
                        else
                        {
                            this._unitsBuilding.Produce(type, amount, Singleton<UserManager>.Instance.Resource1 / amount, strengthUnit * amount);
                        }
                    }
                    else
                    {
                        this._unitsBuilding.Produce(type, amount, new CocInt(0), strengthUnit * amount);
                    }

                    Singleton<UserManager>.Instance.ModifyTotalUnitsWeight(amount, Singleton<UserManager>.Instance.UnitCWeight);

                    // Board unit
                    this._builderAlliesSpawnManager.Spawn(PoolObjType.BuilderAllyC);

                    this.NotifyOnProduceUnits(this, EventArgs.Empty);

                    BuilderHUDScreenController.ScreenController.UpdateStrength (strengthUnit * amount, Singleton<UserManager>.Instance.Strength, 0.5f);
                    BuilderHUDScreenController.ScreenController.UpdateBalanceSignal ();
                    BuilderScreenController.ScreenController.ResetBalanceTime();
                    BuilderScreenController.ScreenController.ActivateBalanceCountDown();
                    break;
            }

            // Throttles sound to at most one creation clip per 0.6 seconds of unscaled time, so
            // batches or rapid taps do not stack clips and pausing time scale does not block
            // sound.
            if (Time.unscaledTime - this._secondsLastUnitSound > 0.6f)
            {
                // The integer Range excludes its upper bound, so the value is 0, 1 or 2, which
                // picks one of three clips.
                int randomValue = UnityEngine.Random.Range(0, 3);
                switch (type)
                {
                    case BuildingType.A:
                        if (randomValue == 0)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitACreation1, 1.0f, 0.0f, 1.0f);
                        }
                        if (randomValue == 1)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitACreation2, 1.0f, 0.0f, 1.0f);
                        }
                        if (randomValue == 2)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitACreation3, 1.0f, 0.0f, 1.0f);
                        }
                        break;
                    case BuildingType.B:
                        if (randomValue == 0)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitCCreation1, 1.0f, 0.0f, 1.0f);
                        }
                        if (randomValue == 1)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitCCreation2, 1.0f, 0.0f, 1.0f);
                        }
                        if (randomValue == 2)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitCCreation3, 1.0f, 0.0f, 1.0f);
                        }
                        break;
                    case BuildingType.C:
                        if (randomValue == 0)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitBCreation1, 1.0f, 0.0f, 1.0f);
                        }
                        if (randomValue == 1)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitBCreation2, 1.0f, 0.0f, 1.0f);
                        }
                        if (randomValue == 2)
                        {
                            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitBCreation3, 1.0f, 0.0f, 1.0f);
                        }
                        break;
                }
                this._secondsLastUnitSound = Time.unscaledTime;
            }
        }

        /// <summary>
        /// Reverses ProduceUnit for one type. UnitsBuilding takes the units back, the HUD gets a
        /// negative strength change, the prefight screen refreshes amount, strength, balance and
        /// difficulty, and the type's weight is reduced. Unlike production, no ally is despawned
        /// and no event is raised.
        /// </summary>
        public void UnProduceUnit(BuildingType type, int amount, int previousAmount, CocInt prodResource1, int strengthUnit = 1)
        {
            switch (type)
            {
                case BuildingType.A:

                    this._unitsBuilding.UnProduce(type, amount, prodResource1, strengthUnit * amount);
                    BuilderHUDScreenController.ScreenController.UpdateStrength(-strengthUnit * amount, Singleton<UserManager>.Instance.Strength, 0.5f);
                    BuilderHUDScreenController.ScreenController.UpdateBalanceSignal();
                    // The 0 passed to these prefight updates is the argument those methods take
                    // here; the screen is refreshed after UnProduce so it can read the new totals.
                    BuilderPrefightScreenController.ScreenController.UpdateUnitAAmount(0);
                    BuilderPrefightScreenController.ScreenController.UpdateCurrentStrength(0);
                    BuilderPrefightScreenController.ScreenController.UpdateBalanceSignal();
                    BuilderPrefightScreenController.ScreenController.UpdateDifficultyText();
                    Singleton<UserManager>.Instance.ModifyTotalUnitsWeight(-amount, Singleton<UserManager>.Instance.UnitAWeight);
                    break;

                case BuildingType.B:

                    this._unitsBuilding.UnProduce(type, amount, prodResource1, strengthUnit * amount);
                    BuilderHUDScreenController.ScreenController.UpdateStrength(-strengthUnit * amount, Singleton<UserManager>.Instance.Strength, 0.5f);
                    BuilderHUDScreenController.ScreenController.UpdateBalanceSignal();
                    BuilderPrefightScreenController.ScreenController.UpdateUnitBAmount(0);
                    BuilderPrefightScreenController.ScreenController.UpdateCurrentStrength(0);
                    BuilderPrefightScreenController.ScreenController.UpdateBalanceSignal();
                    BuilderPrefightScreenController.ScreenController.UpdateDifficultyText();
                    Singleton<UserManager>.Instance.ModifyTotalUnitsWeight(-amount, Singleton<UserManager>.Instance.UnitBWeight);
                    break;

                case BuildingType.C:

                    this._unitsBuilding.UnProduce(type, amount, prodResource1, strengthUnit * amount);
                    BuilderHUDScreenController.ScreenController.UpdateStrength(-strengthUnit * amount, Singleton<UserManager>.Instance.Strength, 0.5f);
                    BuilderHUDScreenController.ScreenController.UpdateBalanceSignal();
                    BuilderPrefightScreenController.ScreenController.UpdateUnitCAmount(0);
                    BuilderPrefightScreenController.ScreenController.UpdateCurrentStrength(0);
                    BuilderPrefightScreenController.ScreenController.UpdateBalanceSignal();
                    BuilderPrefightScreenController.ScreenController.UpdateDifficultyText();
                    Singleton<UserManager>.Instance.ModifyTotalUnitsWeight(-amount, Singleton<UserManager>.Instance.UnitCWeight);
                    break;
            }
        }

        /// <summary>
        /// A tap yields the active generation at the current combo level's multiplier. It is
        /// credited to Resource1 and the back-prestige tally, and the same amount is returned for
        /// the caller to display.
        /// </summary>
        public CocInt GenerateResourceTap()
        {
            float comboMultiplier = this.ComboTotemResource1Multiplier(this._comboTotemManager.ComboLv);
            CocInt amountToGenerate = Singleton<EconomyManager>.Instance.GetActiveResourceGeneration(comboMultiplier);

            this.UpdateResource1(amountToGenerate, true);

            return amountToGenerate;
        }

		/// <summary>
		/// Every Resource1 change ends with CheckIfC1EconomyChanged so that economy listeners see
		/// the new balance. Pass false for updateBackPrestige to leave the back-prestige tally
		/// untouched.
		/// </summary>
		public void UpdateResource1(CocInt amount, bool updateBackPrestige)
        {
            Singleton<UserManager>.Instance.ModifyResource1(amount);
            if (updateBackPrestige)
                Singleton<UserManager>.Instance.ModifyBackPrestigeResource1(amount);

            Singleton<EconomyManager>.Instance.CheckIfC1EconomyChanged();
        }

        public void ResetResource1()
        {
            Singleton<UserManager>.Instance.ResetResource1();
            Singleton<EconomyManager>.Instance.CheckIfC1EconomyChanged();
        }

		/// <summary>
		/// By default, a Resource2 change also updates the lifetime total and the back-prestige
		/// tally. The source text is passed to UserManager together with the amount.
		/// </summary>
		public void UpdateResource2(CocInt amount, bool updateTotal = true, bool updateBackPrestige = true, string source = null)
        {
            Singleton<UserManager>.Instance.ModifyResource2(amount, source);
            if (updateTotal)
                Singleton<UserManager>.Instance.ModifyResource2Total(amount);
            if (updateBackPrestige)
                Singleton<UserManager>.Instance.ModifyBackPrestigeResource2(amount);

            Singleton<EconomyManager>.Instance.CheckIfC2EconomyChanged();
        }

        public void ResetResource2()
        {
            Singleton<UserManager>.Instance.ResetResource2();
            Singleton<EconomyManager>.Instance.CheckIfC2EconomyChanged();
        }

		public void UpdateResource3Hard(CocInt amount, string source)
		{
		    Singleton<UserManager>.Instance.ModifyResource3Hard(amount, source);
			Singleton<EconomyManager>.Instance.CheckIfHCEconomyChanged ();
		}

		/// <summary>
		/// updateTotal also adds the amount to lifetime prestige points. The economy check runs
		/// after both updates.
		/// </summary>
		public void UpdatePrestigePoints(CocInt amount, bool updateTotal)
        {
            Singleton<UserManager>.Instance.ModifyPrestigePoints(amount);
            if (updateTotal)
                Singleton<UserManager>.Instance.ModifyLifetimePrestigePoints(amount);

            Singleton<EconomyManager>.Instance.CheckIfPPEconomyChanged();
        }

        /// <summary>
        /// Stores the array itself rather than a copy, so later edits to it by the caller are
        /// visible through UserManager. updateLockSprites false skips the notification.
        /// </summary>
        public void AllowGenerationOnBuildings(bool[] allowGenerationOnBuilding, bool updateLockSprites = true)
		{
			Singleton<UserManager>.Instance.AllowBuildings = allowGenerationOnBuilding;

			if(updateLockSprites)
				this.NotifyOnAllowGenerationOnBuildings(this, EventArgs.Empty);
		}

		public void AllowBuilderMenu(bool[] allowBuilderMenu, bool updateLockSprites = true)
		{
			Singleton<UserManager>.Instance.AllowBuilderMenu = allowBuilderMenu;

			if (updateLockSprites)
				this.NotifyOnAllowBuilderMenu (this, EventArgs.Empty);
		}

        public void NotificationBuilderMenu(bool[] notificationBuilderMenu)
        {
            Singleton<UserManager>.Instance.NotificationBuilderMenu = notificationBuilderMenu;

            this.NotifyOnNotificationBuilderMenu(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets one flag by button index. NotificationBuilderMenu must already hold an array long
        /// enough for that index, or the assignment throws.
        /// </summary>
        public void NotificationBuilderMenu(UserManager.BuilderButtonType mainMenuButtonType, bool hasNotification)
        {
            Singleton<UserManager>.Instance.NotificationBuilderMenu[(int) mainMenuButtonType] = hasNotification;
            this.NotifyOnNotificationBuilderMenu(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by units as they board, with the unit as sender; listeners receive it unchanged.
        /// </summary>
        public void NotifyBoardBuilderAlly(BuilderUnits sender)
        {
            if (OnBoardBuilderAlly != null)
                OnBoardBuilderAlly(sender, EventArgs.Empty);
        }

        public void NotifyCancelBuilderAlly()
        {
            if (OnCancelBuilderAlly != null)
                OnCancelBuilderAlly();
        }

        public void NotifyVisualGenerationOrb(CocInt numberOrbs)
        {
            if (this.OnVisualGenerationOrb != null)
            {
                this.OnVisualGenerationOrb(numberOrbs);
            }
        }

        public void NotifyBigOrbGeneration(CocInt numberOrbs)
        {
            if (this.OnBigOrbGeneration != null)
            {
                this.OnBigOrbGeneration(numberOrbs);
            }
        }

        public void NotifyBigC2Generation(CocInt numberOrbs)
        {
            if (this.OnBigC2Generation != null)
                this.OnBigC2Generation(numberOrbs);
        }

        public void NotifyCanProduceUnitNextTime(bool canProduceUnitNextTime)
        {
            if (this.OnCanProduceUnitNextTime != null)
            {
				this.OnCanProduceUnitNextTime(canProduceUnitNextTime);
            }
        }

	    public void NotifyStartBreakingTotem(object sender, EventArgs e)
	    {
		    if (this.OnStartBreakingTotem != null)
		    {
			    this.OnStartBreakingTotem(sender, e);
		    }
	    }

        public void NotifyCloseReward(object sender, EventArgs e)
        {
            if (this.OnCloseReward != null)
            {
                this.OnCloseReward(sender, e);
            }
        }

        public void NotifyOnAllowGenerationOnBuildings(object sender, EventArgs e)
        {
            if (this.OnAllowGenerationOnBuildings != null)
            {
                this.OnAllowGenerationOnBuildings(sender, e);
            }
        }

        public void NotifyOnAllowBuilderMenu(object sender, EventArgs e)
		{
			if (this.OnAllowBuilderMenu != null)
			{
				this.OnAllowBuilderMenu(sender, e);
			}
		}

        public void NotifyOnNotificationBuilderMenu(object sender, EventArgs e)
        {
            if (this.OnNotificationBuilderMenu != null)
            {
                this.OnNotificationBuilderMenu(sender, e);
            }
        }

        public void NotifyOnProduceUnits (object sender, EventArgs e)
		{
			if (this.OnProduceUnits != null)
			{
					this.OnProduceUnits (sender, e);
			}
		}

		public void NotifyOnPrestige (object sender, EventArgs e)
		{
			if (this.OnPrestige != null) 
			{
				this.OnPrestige (sender, e);
			}
		}

		public void NotifyOnCrowEnd(Crow sender)
		{
			if (this.OnCrowEnd != null) 
			{
				this.OnCrowEnd(sender, EventArgs.Empty);
			}
		}

        public void NotifyOnPrefightActive()
        {
            if (this.OnPrefightActive != null)
            {
                this.OnPrefightActive(this, EventArgs.Empty);
            }
        }

        public void NotifyPrestigeStartAnim()
        {
            if (this.OnPrestigeStartAnim != null)
            {
                this.OnPrestigeStartAnim(this, EventArgs.Empty);
            }
        }

        public void NotifyPrestigeEndAnim()
        {
            if (this.OnPrestigeEndAnim != null)
            {
                this.OnPrestigeEndAnim(this, EventArgs.Empty);
            }
        }

        // Service Events
        public void NotifyUpdateStarterPack()
        {
            if (this.OnUpdateStarterPack != null)
            {
                this.OnUpdateStarterPack(this, EventArgs.Empty);
            }
        }

		public void NotifyOnCloseShopPage(BuilderShopMainScreenView.ShopPages page) 
		{
			if (this.OnCloseShopPage != null)
				this.OnCloseShopPage (page);
		}

	    public void NotifyOnCloseUpgrades()
	    {
		    if (this.OnCloseUpgradesMenu != null)
		    {
			    this.OnCloseUpgradesMenu();
		    }
	    }

        public void NotifyOnOpenUpgrades()
        {
            if (this.OnOpenUpgradesMenu != null)
            {
                this.OnOpenUpgradesMenu();
            }
        }

        /// <summary>
        /// Runs only in Normal mode. MinutesOffline accumulates here and is cleared only when
        /// earnings are generated or given, so each call adds the capped gap since
        /// LastBuilderSessionDate.
        /// </summary>
        public void CheckForOfflineEarnings(bool showPopup)
        {
            if (this.IsModeNormal())
            {
                Singleton<UserManager>.Instance.MinutesOffline += this.GetOfflineMinutes();

                // Any popup already on screen is hidden first, so it is shown again with the new
                // total or stays closed.
                if (PopupsScreenController.OfflineEarningsPopup.IsShowing)
                    PopupsScreenController.OfflineEarningsPopup.Show(false);
                
                // Pays only above MinMinutesOffline and with positive earnings; otherwise the
                // minutes stay stored for a later check.
                if (Singleton<UserManager>.Instance.MinutesOffline > EconomyManager.GlobalParameters.MinMinutesOffline && this.GetOfflineC1Earnings() > new CocInt(0))
                {
                    // If the caller asks for no popup, or the free tutorial is running, the
                    // earnings are credited at once without any visual effect.
                    if (showPopup && !TutorialScreenController.RunningFreeTutorial)
                        PopupsScreenController.OfflineEarningsPopup.Show(true, true);
                    else
                        this.GiveOfflineEarnings();
                }
            }
        }

        public CocInt GetOfflineC1Earnings()
        {         
            // Offline pay is the passive generation at combo 1.0, treated as a per-second rate,
            // times the seconds offline and both bonus factors. Example: passive 10, offline
            // modifier 0.2, temporal bonus 0 and 30 minutes give 1.2 × 1 × 10 × 1800 = 21600.
            return (1 + Singleton<BehaviourModifiersManager>.Instance.OfflineProductionModifierValue) * (1 + Singleton<OfferingManager>.Instance.TemporalBonusOfflineProduction) * this.GetPassiveResourceGeneration(1.0f) * ((float)Singleton<UserManager>.Instance.MinutesOffline * 60f);
        }

        /// <summary>
        /// The popup-free path with visuals. It pays only positive earnings, raises
        /// OnBigOrbGeneration, plays the orb sound, and clears the stored minutes.
        /// </summary>
        public void GenerateOfflineEarnings()
        {
            CocInt offlineEarnings = this.GetOfflineC1Earnings();

            if (offlineEarnings > new CocInt(0))
            {
                this.GenerateResource1(offlineEarnings, Singleton<UserManager>.Instance.Resource1);
                this.NotifyBigOrbGeneration(offlineEarnings);

                AudioManager.Instance.PlayAudio(Sounds.AudioUIOfflineOrbs, false);
                // Clearing inside the positive branch leaves the minutes in place when there was
                // nothing to pay.
                Singleton<UserManager>.Instance.MinutesOffline = 0;
            }
        }

        /// <summary>
        /// Credits the earnings with no sign check, no visuals and no sound, then clears the stored
        /// minutes.
        /// </summary>
        public void GiveOfflineEarnings()
        {
            CocInt offlineEarnings = this.GetOfflineC1Earnings();
            this.UpdateResource1(offlineEarnings, true);

            Singleton<UserManager>.Instance.MinutesOffline = 0;
        }

        public void SetFreeUnitProduction(bool freeUnitProduction)
        {
            this._freeUnitProduction = freeUnitProduction;
        }

        public float ComboTotemResource1Multiplier(int comboLv)
        {
            // The temporary combo bonus scales the combo totem's multiplier for that level.
            // Example: bonus 0.5 and a level multiplier of 2 give 3.
            return (1 + Singleton<OfferingManager>.Instance.TemporalBonusCombo) * Singleton<EconomyManager>.Instance.ComboTotem.Resource1Multiplier(comboLv);
        }

        /// <summary>
        /// Gives the crow reward in r2, based on the reward of the current stage
        /// </summary>
        public void GiveCrowReward()
        {
	        // base reward
	        var rewardC2 = Singleton<EconomyManager>.Instance.GetRewardForStage(Singleton<UserManager>.Instance.Stage) *
                               Singleton<EconomyManager>.Instance.BuilderCrowReward.StageRewardPercentage;
            
            Debug.Log(rewardC2 +" " + Singleton<EconomyManager>.Instance.GetRewardForStage(Singleton<UserManager>.Instance.Stage));
            // Stage reward times StageRewardPercentage, then times 1 plus the minigame modifier.
            // Example: reward 1000, percentage 0.1 and modifier 0.5 give 150.
            rewardC2 *= 1 + Singleton<BehaviourModifiersManager>.Instance.ResMinigameRewardModifierValue;
            this.UpdateResource2(rewardC2, true, true, "Crow");

			this.NotifyBigC2Generation(rewardC2);

            AudioManager.Instance.PlayAudio(Sounds.CrowReward, false);

            // The crow is reset only after the reward has been credited, announced with
            // OnBigC2Generation, and its sound has been played.
            Singleton<BuilderCrowRewardManager>.Instance.ResetCrow();
        }

        /// <summary>
        /// With difficulty fixed at 1, the thresholds are 0.5 + 1/3 ≈ 0.833 and 1.5 − 1/3 ≈ 1.167.
        /// A weight below 0.833 gives Disadvantage, a weight up to 1.167 gives Neutral, and
        /// anything higher gives Advantage. Example: weight 1.2 gives Advantage.
        /// </summary>
        public UnitDifficulty GetUnitDifficulty(BuildingType unitType)
        {
            float difficulty = 1;
            float unitTypeWeight = 0;

            if (unitType == BuildingType.A)
                unitTypeWeight = Singleton<UserManager>.Instance.UnitAWeight;
            else if (unitType == BuildingType.B)
                unitTypeWeight = Singleton<UserManager>.Instance.UnitBWeight;
            else if (unitType == BuildingType.C)
                unitTypeWeight = Singleton<UserManager>.Instance.UnitCWeight;
            
            if (unitTypeWeight < 0.5f + ((float) difficulty / (float) 3))
                return UnitDifficulty.Disadvantage;
            else if (unitTypeWeight >= 0.5f + ((float) difficulty / (float) 3) && unitTypeWeight < 1.5f - ((float) difficulty / (float) 3))
                return UnitDifficulty.Neutral;
            else if (unitTypeWeight >= 1.5f - ((float)difficulty / (float)3))
                return UnitDifficulty.Advantage;

            // Reached only when no comparison above holds, such as for a NaN weight, because every
            // comparison with NaN is false.
            return UnitDifficulty.Neutral;
        }

        /// <summary>
        /// Checks A, then B, for Advantage, and otherwise returns C even when C has no advantage.
        /// </summary>
        public BuildingType GetBestUnit()
        {
            if (this.GetUnitDifficulty(BuildingType.A) == UnitDifficulty.Advantage)
            {
                return BuildingType.A;
            }
            else if (this.GetUnitDifficulty(BuildingType.B) == UnitDifficulty.Advantage)
            {
                return BuildingType.B;
            }
            else
            {
                return BuildingType.C;
            }
        }

        public CocInt GetPassiveResourceGeneration(float combo = 0f)
        {
            return Singleton<EconomyManager>.Instance.GetPassiveResourceGeneration(combo);
        }

        /// <summary>
        /// Minutes since LastBuilderSessionDate, capped at MaxMinutesOffline times 1 plus the
        /// offline-time modifier. Example: max 120 and modifier 0.5 cap the result at 180. A stored
        /// date later than now gives a negative value, which is not clamped.
        /// </summary>
        public double GetOfflineMinutes()
        {
            TimeSpan timeSpan = TimeUtil.Instance.Now() - Singleton<UserManager>.Instance.LastBuilderSessionDate;
            double maxMinutesOffline = EconomyManager.GlobalParameters.MaxMinutesOffline * (1 + Singleton<BehaviourModifiersManager>.Instance.ResOfflineTimeModifierValue);
            return (timeSpan.TotalMinutes >= maxMinutesOffline ? maxMinutesOffline : timeSpan.TotalMinutes);
        }

        /// <summary>
        /// Credits Resource1 and the back-prestige tally through UpdateResource1. The
        /// previousAmount argument does not affect the result.
        /// </summary>
        private void GenerateResource1(CocInt amount, CocInt previousAmount)
        {
            this.UpdateResource1(amount, true);
        }

        /// <summary>
        /// Both the step and the threshold scale with PassiveFrequencyProduction, so for a positive
        /// value a payout fires about once per second of scaled frame time. Example: with value 5,
        /// each frame adds 5 × deltaTime, which reaches 5 after about 1 second. If the value is 0,
        /// the test passes every frame.
        /// </summary>
        private void UpdatePassiveResourceProduction()
        {
            this._passiveResourceProductionTime += EconomyManager.GlobalParameters.PassiveFrequencyProduction * Time.deltaTime;

            // The payout uses the current combo level, and nothing is credited or shown when
            // generation is not positive.
            if (this._passiveResourceProductionTime >= EconomyManager.GlobalParameters.PassiveFrequencyProduction)
            {
                var generationResource1 = this.GetPassiveResourceGeneration(this.ComboTotemResource1Multiplier(this._comboTotemManager.ComboLv));

                if (generationResource1 > new CocInt(0))
                {
                 
                    this.GenerateResource1(generationResource1, Singleton<UserManager>.Instance.Resource1);
                    this.NotifyVisualGenerationOrb(generationResource1);
                }

                // Any overshoot past the threshold is dropped, not carried into the next interval.
                this._passiveResourceProductionTime = 0f;
            }
        }

        /// <summary>
        /// Pays for the full time since LastBuilderSessionDate, without the MaxMinutesOffline cap
        /// that GetOfflineMinutes applies.
        /// </summary>
        private void ResumePassiveResourceProduction()
        {
            TimeSpan timeSpan = TimeUtil.Instance.Now() - Singleton<UserManager>.Instance.LastBuilderSessionDate;
            float secondsPast = (float) timeSpan.TotalSeconds;
            // The level-0 combo multiplier times the elapsed seconds is passed as the combo
            // argument. Example: 20 seconds with a level-0 multiplier of 1 passes 20.
            CocInt accumulatedC1 = this.GetPassiveResourceGeneration(this.ComboTotemResource1Multiplier(0) * secondsPast);

            // The accumulated amount is then scaled again by the current combo level's multiplier
            // before it is credited.
            this.GenerateResource1(accumulatedC1 * this.ComboTotemResource1Multiplier(this._comboTotemManager.ComboLv), Singleton<UserManager>.Instance.Resource1);
        }
	}
}
