using System;
using System.Collections.Generic;
using PluginsTemplate.Managers;
using UnityEngine;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Event;
using ClashOfClickers.UI;
using TaldeNor;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// Battle manager scene.
    /// </summary>
    public class GameBattleManager : Singleton<GameBattleManager>
    {
        /// <summary>
        /// The enumeration in which handle GameBattle (play) state.
        /// </summary>
        public enum GameBattleState
        {
            PreTransition,
            PostTransition,
            Playing,
            Stopped,
            Win,
            Lost
        };

        public enum BattleMode
        {
            Normal,
            FirstBattleFtue,
            OtherBattleFtue
        };

        #region Private Attributes

        // GameBattle states
        private GameBattleState _gameBattleState = GameBattleState.Stopped;

        // Spawn manager
        private AlliesSpawnManager _alliesSpawnManager;
        private EnemiesSpawnManager _enemiesSpawnManager;
        private HeroAlliesSpawnManager _heroAlliesSpawnManager;
        private HeroEnemiesSpawnManager _heroEnemiesSpawnManager;
        private NotificationSpawnManager _notificationSpawnManager;
        private FXBattleSpawnManager _fxBattleSpawnManager;
        private FXPowerUpsSpawnManager _fxPowerUpsSpawnManager;


        // Combo fight manager
        private ComboManager _comboFightManager;

		// IA in battle for hero allies and powerups
		private IAUseInBattle _iaUseHeroes;
		private IAUseInBattle _iaUsePowerups;

        //Battle state
        private bool _lastGameWon;
        private bool _enableReward;

        //Battle Feedback and FTUE
        private float _timer;
        private float _lastTapT;
        private int _battleTaps;
        private float[] _comboTimes;

        private BattleMode _battleMode;
        private bool _blockInteraction = false;

        //Bases
        private Vector3 _allyBasePos = Vector3.zero;
		private Vector3 _enemyBasePos = Vector3.zero;
        private Vector3 _halfBasePos = Vector3.zero;
        private Vector3 _dirBasePos = Vector3.zero;
        private float _overlapRegionOffset = 3f;
        private Vector3 _overlapRegionPosAlly = Vector3.zero;
        private Vector3 _overlapRegionPosEnemy = Vector3.zero;

        //Allow to calculate new positions/vectors in Runtime without gc etc...
        private Vector3 _posAux = Vector3.zero;

        private bool _showAttackTextAnimation = true;
		private bool _showComboBarAnimation = true;

        #endregion

        #region Getters / Setters
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public GameBattleState State
        {
            get { return _gameBattleState; }
        }

		/// <summary>
		/// Gets the ally base position.
		/// </summary>
		/// <value>The ally base position.</value>
        public Vector3 AllyBasePos
        {
            get { return _allyBasePos; }
        }

        /// <summary>
        /// Gets the enemy base position.
        /// </summary>
        /// <value>The enemy base position.</value>
        public Vector3 EnemyBasePos
        {
            get { return _enemyBasePos; }
        }

        public Vector3 GetAllyBaseRandom
        {
            get
            {
                return BattleScreenController.ScreenController.GetAllyBaseRandom();
            }
        }

        public Vector3 GetEnemyBaseRandom
        {
            get
            {
                return BattleScreenController.ScreenController.GetEnemyBaseRandom();
            }
        }

        /// <summary>
        /// Return a random position between ally and enemy base
        /// </summary>
        public Vector3 GetMidRandomPos
        {
            get
            {
                return BattleScreenController.ScreenController.GetMidRandomPos();
            }
        }

		/// <summary>
		/// Gets the ally positions.
		/// </summary>
		/// <value>The ally positions.</value>
        public List<Fighter> WarriorAlliesSpawned
        {
            get { return _alliesSpawnManager.GetCurrentWarriors(); }
        }

		/// <summary>
		/// Gets the enemy positions.
		/// </summary>
		/// <value>The enemy positions.</value>
        public List<Fighter> WarriorEnemiesSpawned
        {
            get { return _enemiesSpawnManager.GetCurrentWarriors(); }
        }

        /// <summary>
        /// Gets the hero allies spawned.
        /// </summary>
        /// <value>The hero allies spawned.</value>
        public List<Fighter> HeroAlliesSpawned
        {
            get { return _heroAlliesSpawnManager.GetCurrentHeroes(); }
        }

        /// <summary>
        /// Gets the hero enemies spawned.
        /// </summary>
        /// <value>The hero enemies spawned.</value>
        public List<Fighter> HeroEnemiesSpawned
        {
            get { return _heroEnemiesSpawnManager.GetCurrentHeroes(); }
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="GameBattleManager"/> ally out of units.
        /// </summary>
        /// <value><c>true</c> if ally out of units; otherwise, <c>false</c>.</value>
        public bool AllyOutOfUnits
        {
            get { return GameBattleManager.Instance.AlliesRemainingA <= 0 
                    && GameBattleManager.Instance.AlliesRemainingB <= 0
                    && GameBattleManager.Instance.AlliesRemainingC <= 0; }
        }
		
		/// <summary>
		/// Gets the ally total spawned a.
		/// </summary>
		/// <value>The ally total spawned a.</value>
		public int AlliesTotalSpawnedA
		{
			get { return _alliesSpawnManager.TotalSpawnedA; }
		}

		/// <summary>
		/// Gets the ally total spawned b.
		/// </summary>
        /// <value>The ally total spawned b.</value>
		public int AlliesTotalSpawnedB
		{
			get { return _alliesSpawnManager.TotalSpawnedB; }
		}

		/// <summary>
		/// Gets the ally total spawned c.
		/// </summary>
		/// <value>The ally total spawned c.</value>
		public int AlliesTotalSpawnedC
		{
			get { return _alliesSpawnManager.TotalSpawnedC; }
		}

        /// <summary>
		/// Gets the ally remaining a.
        /// </summary>
        /// <value>The ally remaining.</value>
        public int AlliesRemainingA
		{
            get { return _alliesSpawnManager.RemainingAlliesA; }
		}
		
		/// <summary>
		/// Gets the ally remaining.
		/// </summary>
		/// <value>The ally remaining.</value>
        public int AlliesRemainingB
		{
            get { return _alliesSpawnManager.RemainingAlliesB; }
		}

        /// <summary>
		/// Gets the ally remaining c.
        /// </summary>
        /// <value>The ally remaining.</value>
        public int AlliesRemainingC
		{
            get { return _alliesSpawnManager.RemainingAlliesC; }
        }

        /// <summary>
        /// Gets the enemy out of units.
        /// </summary>
        /// <value>The enemy out of units.</value>
        public bool EnemyOutOfUnits
        {
			get { return GameBattleManager.Instance.EnemiesRemainingA <= 0 
					&& GameBattleManager.Instance.EnemiesRemainingB <= 0
					&& GameBattleManager.Instance.EnemiesRemainingC <= 0; }
        }
		
		/// <summary>
		/// Gets the enemy total spawned a.
		/// </summary>
		/// <value>The enemy total spawned a.</value>
		public int EnemiesTotalSpawnedA
		{
			get { return _enemiesSpawnManager.TotalSpawnedA; }
		}

		/// <summary>
		/// Gets the enemy total spawned b.
		/// </summary>
        /// <value>The enemy total spawned b.</value>
		public int EnemiesTotalSpawnedB
		{
			get { return _enemiesSpawnManager.TotalSpawnedB; }
		}

		/// <summary>
		/// Gets the enemy total spawned c.
		/// </summary>
		/// <value>The enemy total spawned c.</value>
		public int EnemiesTotalSpawnedC
		{
			get { return _enemiesSpawnManager.TotalSpawnedC; }
		}

        /// <summary>
        /// Gets the enemy remaining a.
        /// </summary>
        /// <value>The enemy remaining.</value>
        public int EnemiesRemainingA
		{
            get { return _enemiesSpawnManager.RemainingEnemiesA; }
        }
		
		/// <summary>
		/// Gets the enemy remaining b.
		/// </summary>
		/// <value>The enemy remaining.</value>
        public int EnemiesRemainingB
		{
            get { return _enemiesSpawnManager.RemainingEnemiesB; }
        }

        /// <summary>
        /// Gets the enemy remaining c.
        /// </summary>
        /// <value>The enemy remaining.</value>
        public int EnemiesRemainingC
		{
            get { return _enemiesSpawnManager.RemainingEnemiesC; }
        }

        /// <summary>
        /// Gets the time remaining.
        /// </summary>
        /// <value>The time remaining.</value>
        public float TimeRemaining
        {
            get
            {
                return _timer;
            }
        }

        /// <summary>
        /// Gets the time wasted.
        /// </summary>
        /// <value>The time wasted.</value>
        public float TimeWasted
        {
            get
            {
                return EconomyManager.GlobalParameters.BattleCountDown - _timer;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="GameBattleManager"/> allies started spawning.
        /// </summary>
        /// <value><c>true</c> if allies started spawning; otherwise, <c>false</c>.</value>
        public bool AlliesStartedSpawning
        {
            get { return _alliesSpawnManager.StartedSpawning; }
        }

        /// <summary>
        /// Gets the total combo fight steps.
        /// </summary>
        /// <value>The total combo fight steps.</value>
        public int TotalComboSteps
        {
            get
            {
                return _comboFightManager.TotalSteps;
            }
        }

        /// <summary>
        /// Gets the current combo global step.
        /// </summary>
        /// <value>The current combo global step.</value>
        public int CurrentComboGlobalStep
        {
            get
            {
                return _comboFightManager.GlobalStep;
            }
        }

        /// <summary>
        /// Gets the combo lv.
        /// </summary>
        /// <value>The combo lv.</value>
        public int ComboLv
        {
            get
            {
                return _comboFightManager.ComboLv;
            }
        }

		/// <summary>
		/// Gets a value indicating whether [tapping last frame].
		/// </summary>
		/// <value><c>true</c> if [tapping last frame]; otherwise, <c>false</c>.</value>
        public bool TappingLastFrame
        {
            get
            {
                return _comboFightManager.TappingLastFrame;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [last game won].
        /// </summary>
        /// <value><c>true</c> if [last game won]; otherwise, <c>false</c>.</value>
        public bool LastGameWon 
        {
            get { return _lastGameWon; }
        }

        public bool EnableReward
        {
            get { return _enableReward; }
            set { _enableReward = value; }
        }

        
        /// <summary>
        /// Gets the notification spawn manager.
        /// </summary>
        /// <value>The notification spawn manager.</value>
        public NotificationSpawnManager NotificationSpawnManager
        {
            get { return _notificationSpawnManager; }
        }

        /// <summary>
        /// Gets the ally warriors spawn manager
        /// </summary>
        /// <value>The allies spawn manager</value>
        public AlliesSpawnManager AlliesSpawnManager
        {
            get { return _alliesSpawnManager; }
        }

        /// <summary>
        /// Gets the FX spawn manager
        /// </summary>
        /// <value>The FX battle spawn manager</value>
        public FXBattleSpawnManager FXBattleSpawnManager
        {
            get { return _fxBattleSpawnManager; }
        }

        /// <summary>
        /// Gets the FX power ups spawn manager
        /// </summary>
        /// <value>The FX power ups spawn manager</value>
        public FXPowerUpsSpawnManager FxPowerUpsSpawnManager
        {
            get { return _fxPowerUpsSpawnManager; }
        }
        
        /// <summary>
        /// Gets the hero allies spawn manager.
        /// </summary>
        /// <value>The hero allies spawn manager.</value>
        public HeroAlliesSpawnManager HeroAlliesSpawnManager
        {
            get { return _heroAlliesSpawnManager; }
        }

        /// <summary>
        /// Gets the hero enemies spawn manager.
        /// </summary>
        /// <value>The hero enemies spawn manager.</value>
        public HeroEnemiesSpawnManager HeroEnemiesSpawnManager
        {
            get { return _heroEnemiesSpawnManager; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [block interaction].
        /// </summary>
        /// <value><c>true</c> if [block interaction]; otherwise, <c>false</c>.</value>
        public bool BlockInteraction
        {
            get { return _blockInteraction; }
            set { _blockInteraction = value; }
        }

        public bool ShowAttackTextAnimation
        {
            get { return _showAttackTextAnimation; }
            set { _showAttackTextAnimation = value; }
        }

        public bool ShowComboBarAnimation
        {
            get { return _showComboBarAnimation; }
            set { _showComboBarAnimation = value; }
        }

        /// <summary>
        /// Gets the last tap t.
        /// </summary>
        /// <value>The last tap t.</value>
        public float LastTapT
        {
            get { return _lastTapT; }
        }
        #endregion

        /// <summary>
        /// Initializes the battle
        /// </summary>
        private void Start()
        {
        }
        
        /// <summary>
        /// Call in every frame when battle is playing
        /// </summary>
        public void UpdatePlaying(float incSeconds)
        {

			if (Input.GetKeyDown(KeyCode.Space))
			{
				AlliesSpawnManager.OnRecoverAllPlayerTroopsModifierHandler(null, null);
			}
            //Check battle End ( or points are less than 0 or there are no units left or your units have been wasted )
            if ((_timer <= 0.0f && _gameBattleState == GameBattleState.Playing)
                || NoUnits())
            {
                if (IsModeNormal())
                {
                    EndGame(false);
                }
                else
                {
                    EndGame(true);
                }

            }
            else
            {
                //Update spawns
                _alliesSpawnManager.UpdateSpawning((int)((1.0f + BehaviourModifiersManager.Instance.SpawnTroopsRatioPlayerModifierValue) * EconomyManager.Instance.ComboFight.AlliesPerSpawn(0)));
				_enemiesSpawnManager.UpdateSpawning((int)((1.0f + BehaviourModifiersManager.Instance.SpawnTroopsRatioEnemyModifierValue) * EconomyManager.Instance.ComboFight.EnemiesPerSpawn(0)));

                //If spawning has begun, then start the count down
                if (_alliesSpawnManager.StartedSpawning)
                {
                    _timer -= Time.deltaTime;
                    _comboTimes[_comboFightManager.ComboLv] += Time.deltaTime;

                    if (_timer <= 0)
                    {
                        _timer = 0.0f;
                    }

                    CheckForEnemyNextToBase();
                }

                _iaUseHeroes.UpdateIA();
                _iaUsePowerups.UpdateIA();
            }
        }

        /// <summary>
        /// Call once in battle start ( Begin is fired )
        /// </summary>
        public void StartPlaying()
        {
            _gameBattleState = GameBattleState.Playing;

            _allyBasePos = BattleScreenController.ScreenController.GetAllyBasePos();
            _enemyBasePos = BattleScreenController.ScreenController.GetEnemyBasePos();

            _halfBasePos = 0.5f * (_allyBasePos + _enemyBasePos);
            _dirBasePos = (_enemyBasePos - AllyBasePos).normalized;

            _overlapRegionPosAlly = _halfBasePos + _overlapRegionOffset / 2.0f * _dirBasePos;
            _overlapRegionPosEnemy = _halfBasePos - _overlapRegionOffset / 2.0f * _dirBasePos;

            // Combos
            _comboFightManager.Init();

            // Spawn managers
            _notificationSpawnManager.Init();
            _fxBattleSpawnManager.Init();
            _fxBattleSpawnManager.AddListeners();
            _fxPowerUpsSpawnManager.Init();
            _fxPowerUpsSpawnManager.AddListeners();

            _timer = EconomyManager.GlobalParameters.BattleCountDown;
            _comboTimes = new float[_comboFightManager.NumCombos];
            _lastGameWon = false;

            //Taps
            _battleTaps = 0;

            AnalyticsManager.RestartFPSCalculation();

            NotifyOnBattleBegin();
        }

        /// <summary>
        /// Call every frame in preTransition
        /// </summary>
        public void UpdatePreTransition(float incSeconds)
        {
        }

        public void UpdatePostTransition(float incSeconds)
        {

        }

        /// <summary>
        /// Called when the transition starts inside the battle scene
        /// </summary>
        public void StartPreTransition()
        {
            _gameBattleState = GameBattleState.PreTransition;

            _timer = EconomyManager.GlobalParameters.BattleCountDown;

            // Spawn managers
            _alliesSpawnManager.Init();
            _alliesSpawnManager.AddListeners();
            _enemiesSpawnManager.Init();
            _enemiesSpawnManager.AddListeners();
            _heroAlliesSpawnManager.Init();
            _heroAlliesSpawnManager.AddListeners();
            _heroEnemiesSpawnManager.Init();
            _heroEnemiesSpawnManager.AddListeners();

            if (IsModeFirstBattleFtue())
            {
                _enemiesSpawnManager.TutorialRandomSpawn();
            }

            InitEnemyHeroes();
            InitEnemyPowerups();
        }

        /// <summary>
        /// Called when the transition starts inside the battle scene
        /// </summary>
        public void StartPostTransition()
        {
            _gameBattleState = GameBattleState.PostTransition;
            GameBuilderManager.Instance.StartPostTransition();
        }

        /// <summary>
        /// Ends the battle with the given result.
        /// </summary>
		public void EndGame(bool success)
        {
            PowerupManager.Instance.ResetAllPowerupsCooldown();

            HeroesManager.Instance.SetPersistentLife(HeroAlliesSpawned);			
            HeroesManager.Instance.ResetHeroEnemyDeck();

            // Spawn managers
            _alliesSpawnManager.RemoveListeners();
            _enemiesSpawnManager.RemoveListeners();
            _heroAlliesSpawnManager.RemoveListeners();
            _heroEnemiesSpawnManager.RemoveListeners();
            _fxBattleSpawnManager.RemoveListeners();
            _fxPowerUpsSpawnManager.RemoveListeners();

            _gameBattleState = success ? GameBattleState.Win : GameBattleState.Lost;
            _lastGameWon = success;

            UserManager.Instance.GiveReward = (_lastGameWon && EnableReward);
			AnalyticsManager.Instance.SendEventEndBattle(
				_gameBattleState,
				UserManager.Instance.Stage,
				UserManager.Instance.UnitLevel,
				EconomyManager.Instance.GetEnemyUnitLevel(UserManager.Instance.Stage),
				UserManager.Instance.StageTries,
				GameBattleManager.Instance.AlliesTotalSpawnedA,
				UserManager.Instance.UnitAAmount,
				GameBattleManager.Instance.AlliesTotalSpawnedB,
				UserManager.Instance.UnitBAmount,
				GameBattleManager.Instance.AlliesTotalSpawnedC,
				UserManager.Instance.UnitCAmount,
				GameBattleManager.Instance.EnemiesTotalSpawnedA,
				EconomyManager.Instance.GetEnemyWarriorAmount(Fighter.FighterArquetype.A, UserManager.Instance.Stage),
				GameBattleManager.Instance.EnemiesTotalSpawnedB,
				EconomyManager.Instance.GetEnemyWarriorAmount(Fighter.FighterArquetype.B, UserManager.Instance.Stage),
				GameBattleManager.Instance.EnemiesTotalSpawnedC,
				EconomyManager.Instance.GetEnemyWarriorAmount(Fighter.FighterArquetype.C, UserManager.Instance.Stage),
				GameBattleManager.Instance.TimeWasted,
				#if UNITY_EDITOR
				PluginsTemplate.Managers.AnalyticsManager.GetAnalyticsFPSString()
				#else
				PluginsTemplate.Managers.AnalyticsManager.GetAnalyticsFPSString(false)
				#endif
			);
			
			if (_gameBattleState == GameBattleManager.GameBattleState.Win)
			{
                // Alert achievements
                LeaderboardAchievementsManager.Instance.CheckAchievement(LeaderboardAchievementsManager.Achieve.Conquistador);

				UserManager.Instance.IncreaseStage();
				LeaderboardAchievementsManager.Instance.ReportScore(UserManager.Instance.Stage);
			}
            else
            {
                UserManager.Instance.IncreaseStageTries();   
            }

            UserManager.Instance.TotalBattles ++;

            //Save
            UserManager.Instance.SavePlayerData(false);

            //Call event to end the battle
            NotifyOnBattleEndResult(_gameBattleState == GameBattleState.Win, (WarriorAlliesSpawned.Count + _alliesSpawnManager.RemainingAlliesA + _alliesSpawnManager.RemainingAlliesB + _alliesSpawnManager.RemainingAlliesC));

			//Save the random selection units seed for intensive shopping
			EconomyManager.Instance.UpdateSeedRandomUnits(); 

			// Save cached version of the enemy's army to use it at winResult
			EconomyManager.Instance.CacheEnemyArmy();
            
            BattleScreenController.ScreenController.EndPlaying();
        }

        public void Init()
        {
            // Spawn managers
            _alliesSpawnManager = gameObject.GetComponent<AlliesSpawnManager>();
            _enemiesSpawnManager = gameObject.GetComponent<EnemiesSpawnManager>();
            _heroAlliesSpawnManager = gameObject.GetComponent<HeroAlliesSpawnManager>();
            _heroEnemiesSpawnManager = gameObject.GetComponent<HeroEnemiesSpawnManager>();
            _notificationSpawnManager = gameObject.GetComponent<NotificationSpawnManager>();
            _fxBattleSpawnManager = gameObject.GetComponent<FXBattleSpawnManager>();
            _fxPowerUpsSpawnManager = gameObject.GetComponent<FXPowerUpsSpawnManager>();

            // Combos
            _comboFightManager = new ComboManager(ComboManager.ComboType.Fight);

			// IA for heroes and powerups
			_iaUseHeroes = new IAUseInBattle();
			_iaUsePowerups = new IAUseInBattle();

            _gameBattleState = GameBattleState.Stopped;
        }


        public void Reset()
        {
            _gameBattleState = GameBattleState.Stopped;

            _alliesSpawnManager.ReleaseAll();
            _enemiesSpawnManager.ReleaseAll();
            _heroAlliesSpawnManager.ReleaseAll();
            _heroEnemiesSpawnManager.ReleaseAll();
            _fxBattleSpawnManager.ReleaseAll();
            _fxPowerUpsSpawnManager.ReleaseAll();
            UserManager.Instance.ResetUnits();
            PoolManager.Instance.RemoveAllHeroes();
        }

        /// <summary>
        /// Determines whether the specified position is located at ally area ( zone is between bases )
        /// </summary>
        public bool IsAllyArea(Vector3 pos)
        {
            pos.z = EnemyBasePos.z;
            return (Vector3.Dot(_dirBasePos, pos - _overlapRegionPosAlly) <= 0) ? true : false; 
        }

        /// <summary>
        /// Determines whether the specified position is located at enemy area ( zone is between bases )
        /// </summary>
        public bool IsEnemyArea(Vector3 pos)
        {
            pos.z = EnemyBasePos.z;  
            return (Vector3.Dot(_dirBasePos, pos - _overlapRegionPosEnemy) > 0) ? true : false;
        }

        #region Events

        public delegate void BattleBeginEventHandler(GameBattleManager sender, EventArgs e);
        public event BattleBeginEventHandler OnBattleBegin;

        public delegate void BeginAttackEventHandler(Fighter sender, AttackEventArgs e);
        public event BeginAttackEventHandler OnBeginAttack;

        public delegate void EndAttackEventHandler(Fighter sender, AttackEventArgs e);
        public event EndAttackEventHandler OnEndAttack;

        public delegate void ReachedAttackerEventHandler(Fighter sender, AttackEventArgs e);
        public event ReachedAttackerEventHandler OnReachedAttacker;

        public delegate void DeadAllyEventHandler(Fighter sender, EventArgs e);
        public event DeadAllyEventHandler OnDeadAlly;

        public delegate void DeadEnemyEventHandler(Fighter sender, EventArgs e);
        public event DeadEnemyEventHandler OnDeadEnemy;

        public delegate void ReachedOffensiveAreaEventHandler(Fighter sender, EventArgs e);
        public event ReachedOffensiveAreaEventHandler ReachedOffensiveArea;

        public delegate void SpawnGroupAlliesEventHandler(GameBattleManager sender, EventArgs e);
        public event SpawnGroupAlliesEventHandler SpawnGroupAllies;

        public delegate void SpawnHeroAllyEventHandler(GameBattleManager sender, SpawnHeroEventArgs e);
        public event SpawnHeroAllyEventHandler SpawnHeroAlly;

        public delegate void SpawnHeroEnemyEventHandler(GameBattleManager sender, SpawnHeroEventArgs e);
        public event SpawnHeroEnemyEventHandler SpawnHeroEnemy;

        public delegate void BattleEndResultEventHandler(GameBattleManager sender, BattleEndResultEventArgs e);
        public event BattleEndResultEventHandler OnBattleEndResult;

        public delegate void IniCloudsEndedEventHandler(object sender, EventArgs e);
        public event IniCloudsEndedEventHandler OnIniCloudsEnded;

        /// <summary>
        /// Notify every listener that is about to begin
        /// </summary>
        public void NotifyOnBattleBegin()
        {
            if (OnBattleBegin != null)
            {
                OnBattleBegin(this, new EventArgs());
            }
        }

        /// <summary>
        /// Notify every listener that an attack has begun
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="warriorAttackedID">Warrior attacked ID.</param>
        public void NotifyBeginAttack(Fighter sender, int warriorAttackedID)
        {
            if (OnBeginAttack != null)
            {
                OnBeginAttack(sender, new AttackEventArgs(warriorAttackedID));
            }
        }

        /// <summary>
        /// Notify listeners that an attack has finished
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="warriorAttackedID">Warrior attacked ID.</param>
        public void NotifyEndAttack(Fighter sender, int warriorAttackedID)
        {
            if (OnEndAttack != null)
            {
                OnEndAttack(sender, new AttackEventArgs(warriorAttackedID));
            }
        }

        /// <summary>
        /// Notifies the reached attacker.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="warriorAttackedID">Warrior attacked ID.</param>
        public void NotifyReachedAttacker(Fighter sender, int warriorAttackedID)
        {
            if (OnReachedAttacker != null)
            {
                OnReachedAttacker(sender, new AttackEventArgs(warriorAttackedID));
            }
        }

        /// <summary>
        /// Notifies the dead ally.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public void NotifyDeadAlly(Fighter sender)
        {
            if (OnDeadAlly != null)
            {
                OnDeadAlly(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Notifies the dead enemy.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public void NotifyDeadEnemy(Fighter sender)
        {
            if (OnDeadEnemy != null)
            {
                OnDeadEnemy(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Notifies the reached offensive area.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public void NotifyReachedOffensiveArea(Fighter sender)
        {
            if (ReachedOffensiveArea != null)
            {
                ReachedOffensiveArea(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Notifies the spawn group allies.
        /// </summary>
        public void NotifySpawnGroupAllies()
        {
            if (SpawnGroupAllies != null)
            {
                SpawnGroupAllies(this, new EventArgs());
            }
        }

        /// <summary>
        /// Notifies the spawn hero ally.
        /// </summary>
        /// <param name="heroId">Hero identifier.</param>
        public void NotifySpawnHeroAlly(int heroId)
        {
            if (SpawnHeroAlly != null)
            {
                SpawnHeroAlly(this, new SpawnHeroEventArgs(heroId));
            }
        }

        /// <summary>
        /// Notifies the spawn hero enemy.
        /// </summary>
        /// <param name="heroId">Hero identifier.</param>
        public void NotifySpawnHeroEnemy(int heroId)
        {
            if (SpawnHeroEnemy != null)
            {
                SpawnHeroEnemy(this, new SpawnHeroEventArgs(heroId));
            }
        }

        /// <summary>
        /// Notifies the on battle end result.
        /// </summary>
        /// <param name="battleWin">If set to <c>true</c> battle win.</param>
        /// <param name="allyAliveUnits">Ally alive units.</param>
        public void NotifyOnBattleEndResult(bool battleWin, int allyAliveUnits)
        {
            if (OnBattleEndResult != null)
            {
                OnBattleEndResult(this, new BattleEndResultEventArgs(battleWin, allyAliveUnits));
            }
        }

        public void NotifyOnIniCloudsEnded()
        {
            if (OnIniCloudsEnded != null)
            {
                OnIniCloudsEnded(this, new EventArgs());
            }
        }

        #endregion


        #region Other Methods

        /// <summary>
        /// Gets the combo steps.
        /// </summary>
        /// <returns>The combo steps.</returns>
        /// <param name="comboLv">Combo lv.</param>
        public int GetComboSteps(int comboLv)
        {
            return _comboFightManager.StepsLength(comboLv);
        }

        /// <summary>
        /// Sets the mode.
        /// </summary>
        /// <param name="mode">Mode.</param>
        public void SetMode(BattleMode mode)
        {
            _battleMode = mode;
        }

        /// <summary>
        /// Determines whether this instance is mode normal.
        /// </summary>
        /// <returns><c>true</c> if this instance is mode normal; otherwise, <c>false</c>.</returns>
        public bool IsModeNormal()
        {
            return _battleMode == BattleMode.Normal;
        }

        /// <summary>
        /// Determines whether this instance is mode first battle FTUE.
        /// </summary>
        /// <returns><c>true</c> if this instance is mode first battle FTUE; otherwise, <c>false</c>.</returns>
        public bool IsModeFirstBattleFtue()
        {
            return _battleMode == BattleMode.FirstBattleFtue;
        }

        /// <summary>
        /// Determines whether this instance is mode other battle FTUE.
        /// </summary>
        /// <returns><c>true</c> if this instance is mode other battle FTUE; otherwise, <c>false</c>.</returns>
        public bool IsModeOtherBattleFtue()
        {
            return _battleMode == BattleMode.OtherBattleFtue;
        }

        public bool IsModeBattleFtue()
        {
            return IsModeFirstBattleFtue() || IsModeOtherBattleFtue();
        }

        /// <summary>
        /// Gets the allies remaining.
        /// </summary>
        /// <returns>The allies remaining.</returns>
        public int GetAlliesRemaining()
        {
            return GameBattleManager.Instance.AlliesRemainingA + GameBattleManager.Instance.AlliesRemainingB + GameBattleManager.Instance.AlliesRemainingC;
        }

        /// <summary>
        /// Gets the enemies remaining.
        /// </summary>
        /// <returns>The enemies remaining.</returns>
        public int GetEnemiesRemaining()
        {
            return GameBattleManager.Instance.EnemiesRemainingA + GameBattleManager.Instance.EnemiesRemainingB + GameBattleManager.Instance.EnemiesRemainingC;
        }
        #endregion

        /// <summary>
        /// Checks for enemy next to base ( setup escape cloud )
        /// </summary>
        private void CheckForEnemyNextToBase()
        {
            List<Transform> enemies = _enemiesSpawnManager.GetCurrentSpawns();
            bool enemyFound = false;
            for (int i = 0; i < enemies.Count && !enemyFound; i++)
            {
                _posAux = enemies[i].position;
                _posAux.z = AllyBasePos.z;
                if ((_posAux - AllyBasePos).sqrMagnitude < 75)
                {
                    enemyFound = true;
                }
            }

            BattleHUDScreenController.ScreenController.ShowWarningScreen(enemyFound);
        }

        /// <summary>
        /// Gets the ally spawned.
        /// </summary>
        /// <returns>The ally spawned.</returns>
        /// <param name="ind">Index.</param>
        public Fighter GetAllySpawned(int ind)
        {
            return _alliesSpawnManager.GetWarrior(ind);
        }

        /// <summary>
        /// Gets the enemy spawned.
        /// </summary>
        /// <returns>The enemy spawned.</returns>
        /// <param name="ind">Index.</param>
        public Fighter GetEnemySpawned(int ind)
        {
            return _enemiesSpawnManager.GetWarrior(ind);
        }

        private void InitEnemyHeroes()
        {
			int[] enemyHeroes = HeroesManager.Instance.ChooseHeroEnemyDeck();
			_iaUseHeroes.Init(enemyHeroes, (int chosenId) => { 
					bool found = false;
					for(int f = 0; f < enemyHeroes.Length && !found; f++) {
						if(enemyHeroes[f] == chosenId) {
							NotifySpawnHeroEnemy(chosenId);
							found = true;
						}
					}
			}, EconomyManager.Instance.GetIAEnemyUseHero(UserManager.Instance.Stage));
        }

        private void InitEnemyPowerups()
        {
			int[] enemyPowerups = EconomyManager.Instance.GetEnemyPowerups(UserManager.Instance.Stage + 1);
			_iaUsePowerups.Init(enemyPowerups, (int chosenInd) => { 
				PowerupManager.Instance.TryUsePowerup(chosenInd, false);
			}, EconomyManager.Instance.GetIAEnemyUsePowerup(UserManager.Instance.Stage));
        }

        private bool NoUnits()
        {
            return NoUnitsAlly() && NoUnitsEnemy();
        }

        private bool NoUnitsAlly()
        {
            return  _alliesSpawnManager.GetCurrentSpawns().Count <= 0 &&
                    _alliesSpawnManager.RemainingAlliesA <= 0 &&
                    _alliesSpawnManager.RemainingAlliesB <= 0 &&
                    _alliesSpawnManager.RemainingAlliesC <= 0 &&
                    _heroAlliesSpawnManager.GetCurrentHeroes().Count <= 0 &&
                    HeroesManager.Instance.CanSpawnSomeAllyHero() == -1;
        }

        private bool NoUnitsEnemy()
        {
			return 	_enemiesSpawnManager.GetCurrentSpawns().Count <= 0 &&
				_enemiesSpawnManager.RemainingEnemiesA <= 0 &&
				_enemiesSpawnManager.RemainingEnemiesB <= 0 &&
				_enemiesSpawnManager.RemainingEnemiesC <= 0 &&
				_heroEnemiesSpawnManager.GetCurrentHeroes().Count <= 0;
        }

    }
}
