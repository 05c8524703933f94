/*
 * Drives the battle scene. When the screen is activated it logs the screen, prepares the view and
 * terrain, spawns three heroes from each deck, and then shows the battle HUD. The HUD is shown
 * either after the builder's cloud exit transition or at once. Each frame, Update advances
 * GameBattleManager according to its current state and ticks the HUD during pre-transition and
 * play. ConfigureBattle sets the flag that OnScreenActivate reads to choose the transition path,
 * so it only affects an activation that comes after it; without it the default false gives the
 * direct path. The view's goal markers supply base and middle-line positions, as exact midpoints
 * or as random points near either end.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using UnityEngine;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using ClashOfClickers.Documents;
using Reports;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Battle screen controller.
    /// </summary>
    public class BattleScreenController : ScreenController
    {
        #region Private vars
        /// <summary>
        /// Set in OnScreenLoaded by casting the base view; the goal, camera, terrain and customizer
        /// accessors all read through it.
        /// </summary>
        private BattleScreenView _battleScreenView;        
        /// <summary>
        /// Cached once in OnScreenLoaded from the HUD controller's static accessor; Update
        /// null-checks it before each use.
        /// </summary>
        private BattleHUDScreenController _battleHUDScreenController;
        /// <summary>
        /// Written only by ConfigureBattle through InitTransition, and read once per activation to
        /// choose between the cloud path and the direct path.
        /// </summary>
        private bool _transitionFromBuilder;
        #endregion

        #region Position vars
        /// <summary>
        /// Fraction of the middle line, measured from each end, where GetMidRandomPos may land: 0.3
        /// gives t in 0–0.3 or 0.7–1.
        /// </summary>
        private const float MidPosRange = 0.3f;
        /// <summary>
        /// Same end-band width as MidPosRange, used by both random base-position methods.
        /// </summary>
        private const float BasePosRange = 0.3f;

        #endregion

        #region ScreenController implementation

        /// <summary>
        /// Gets the name of the scene.
        /// </summary>
        /// <value>The name of the scene.</value>
        public override string SceneName
        {
            get { return "SCR_Battle"; }
        }

        /// <summary>
        /// Gets the persistence.
        /// </summary>
        /// <value>The persistence.</value>
        public override ScreenManager.PersistenceHint Persistence
        {
            get { return ScreenManager.PersistenceHint.KeepAlways; }
        }

        /// <summary>
        /// Call when the Scene have been loaded and the instance of the controller are available.
        /// </summary>
        public override void OnScreenLoaded()
        {
            //Configure the view
            base.OnScreenLoaded();
            // Later calls such as Init, TerrainSetup and ShipCustomizer depend on this cast having
            // produced a BattleScreenView.
            _battleScreenView = _screenView as BattleScreenView;

            _battleHUDScreenController = BattleHUDScreenController.ScreenController;
        }

        /// <summary>
        /// Call when the screen is about to close.
        /// </summary>
        public override void OnScreenClose() { }

        /// <summary>
        /// Call when the screen is destroyed.
        /// </summary>
        public override void OnScreenDestroy() { }

        /// <summary>
        /// Call when the screen have been activated.
        /// </summary>
        public override void OnScreenActivate()
        {

            Singleton<PluginsTemplate.Managers.AnalyticsManager>.Instance.SendScreen("BattleScreen", true);
            BreadCrumbsReport.Log("BattleScreen");
            _battleScreenView.Init();
            // Starts the manager's pre-transition phase, which Update then advances each frame
            // through UpdatePreTransition.
            GameBattleManager.Instance.StartPreTransition();

            //Call the method to setup the environment
            _battleScreenView.TerrainSetup.Setup();

            // Takes exactly the first three deck entries on each side; a deck with fewer than
            // three makes the indexer throw.
            int[] playerHeroes = {
                Singleton<HeroesManager>.Instance.DeckPlayerHeroes[0].HeroId,
                Singleton<HeroesManager>.Instance.DeckPlayerHeroes[1].HeroId,
                Singleton<HeroesManager>.Instance.DeckPlayerHeroes[2].HeroId
            };


            int[] enemyHeroes = {
                Singleton<HeroesManager>.Instance.DeckEnemyHeroes[0].HeroId,
                Singleton<HeroesManager>.Instance.DeckEnemyHeroes[1].HeroId,
                Singleton<HeroesManager>.Instance.DeckEnemyHeroes[2].HeroId
            };

            // Spawns the fighters only after the terrain has been set up above.
            PoolManager.Instance.InstantiateHeroesForFight(playerHeroes, enemyHeroes);

            // On the cloud path, closing the builder screens, showing the HUD, starting the intro
            // and notifying the manager all wait for the builder HUD's exit-transition callback.
            // The direct path only shows the HUD and starts the intro.
            if (_transitionFromBuilder)
            {
                // Cloud transition                
                BuilderHUDScreenController.ScreenController.ExitCloudTransition(
                    () =>
                    {
                        // Reports the cloud transition, passing the builder HUD's transition
                        // duration as a string.
                        PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventNubes(true,
                            BuilderHUDScreenController.ScreenController.TransitionDuration.ToString());
                        ScreenManager.Instance.CloseScreen(BuilderHUDScreenController.ScreenController);

                        // The builder menu is closed only if it is currently visible.
                        if (ScreenManager.Instance.IsScreenVisible<BuilderHUDMenuScreenController>())
                        {
                            ScreenManager.Instance.CloseScreen(BuilderHUDMenuScreenController.ScreenController);
                        }

                        ScreenManager.ShowParameters _showParams =
                            new ScreenManager.ShowParameters(20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null);
                        ScreenManager.Instance.ShowScreen(_battleHUDScreenController, _showParams);

                        _battleScreenView.StartIntroAnimation();
                        GameBattleManager.Instance.NotifyOnIniCloudsEnded();
                    });
            }
            else
            {
                // Direct transition
                ScreenManager.ShowParameters _showParams =
                    new ScreenManager.ShowParameters(20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null);
                ScreenManager.Instance.ShowScreen(_battleHUDScreenController, _showParams);

                _battleScreenView.StartIntroAnimation();
            }

            // Configure customizer
            _battleScreenView.ShipCustomizer.Init();
        }

        /// <summary>
        /// Call when the screen have been deactivated.
        /// </summary>
        public override void OnScreenDeactivate() { }

        /// <summary>
        /// Call when the screen controls have to be activated or deactivated.
        /// </summary>
        /// <param name="isEnable">
        /// If set to <c>true</c> the controls are enable. If set to <c>false</c> the controls should be disable. 
        /// </param>
        public override void OnControlsActivate(bool isEnable){}

        #endregion

        #region Unity methods
        /// <summary>
        /// Per-frame dispatch on the battle state, passing Time.deltaTime to the matching manager
        /// update. Win and Lost do no per-frame work here.
        /// </summary>
        private void Update()
        {
            if(GameBattleManager.Instance.State == GameBattleManager.GameBattleState.PreTransition){
                GameBattleManager.Instance.UpdatePreTransition(Time.deltaTime);
                if(_battleHUDScreenController != null)
                {
                    // During pre-transition the HUD runs its start-of-fight update instead of the
                    // regular HUD update.
                    _battleHUDScreenController.UpdateStartFight();
                }
            }else if(GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Playing){
                GameBattleManager.Instance.UpdatePlaying(Time.deltaTime);

                if (_battleHUDScreenController != null)
                {
                    _battleHUDScreenController.UpdateHUD();
                }
            }else if(GameBattleManager.Instance.State == GameBattleManager.GameBattleState.PostTransition){
                GameBattleManager.Instance.UpdatePostTransition(Time.deltaTime);
            }else if(GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Win ||
                        GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Lost)
            {
                if(_battleHUDScreenController != null && BattleResultScreenController.ScreenController != null)
                {
                }
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Stores the transition flag first, then the reward flag and the battle mode on the shared
        /// battle manager. Call it before the screen is activated so the flag applies.
        /// </summary>
        public void ConfigureBattle(bool enableTransitionFromBuilder, bool enableReward,
            GameBattleManager.BattleMode mode)
        {
            InitTransition(enableTransitionFromBuilder);
            GameBattleManager.Instance.EnableReward = enableReward;
            GameBattleManager.Instance.SetMode(mode);
        }

        /// <summary>
        /// Ends the HUD's game, loads or fetches the result screen, then shows it in ReplaceAll
        /// mode.
        /// </summary>
        public void EndPlaying()
        {
            _battleHUDScreenController.EndGame();
            ScreenManager.Instance.LoadAsyncOrGetScreen<BattleResultScreenController>(true);
           
            ScreenManager.ShowParameters _showbm =
                new ScreenManager.ShowParameters(10, 0f, 0f, true, ScreenManager.ShowMode.ReplaceAll, 0f, null, null);
            ScreenManager.Instance.ShowScreen(BattleResultScreenController.ScreenController, _showbm);
        }

        /// <summary>
        /// Midpoint of the two ally goal markers; for example, I=(0,0,0) and D=(10,0,0) give
        /// (5,0,0).
        /// </summary>
        public Vector3 GetAllyBasePos()
        {
            return _battleScreenView.GoalAllyI +
                (_battleScreenView.GoalAllyD - _battleScreenView.GoalAllyI) * 0.5f;
        }

        /// <summary>
        /// The integer Random.Range(0, 2) returns 0 or 1, choosing an end. Then t is drawn within
        /// BasePosRange of that end, so with 0.3 the middle band between 0.3 and 0.7 is never
        /// chosen. For example, t=0.2 between (0,0,0) and (10,0,0) gives (2,0,0).
        /// </summary>
        public Vector3 GetAllyBaseRandom()
        {
            // Returns a position arround the base.
            float positionRamdom = Random.Range(0, 2) == 0 ? Random.Range(0, BasePosRange) : Random.Range(1 - BasePosRange, 1);
            return _battleScreenView.GoalAllyI +
                (_battleScreenView.GoalAllyD - _battleScreenView.GoalAllyI) * positionRamdom;
        }

        /// <summary>
        /// Midpoint of the enemy goal markers, computed the same way as GetAllyBasePos.
        /// </summary>
        public Vector3 GetEnemyBasePos()
        {
            return _battleScreenView.GoalEnemyI +
                (_battleScreenView.GoalEnemyD - _battleScreenView.GoalEnemyI) * 0.5f;
        }

        /// <summary>
        /// Same end-biased interpolation as GetAllyBaseRandom, applied to the enemy markers.
        /// </summary>
        public Vector3 GetEnemyBaseRandom()
        {
            // Returns a position arround the base.
            float positionRamdom = Random.Range(0, 2) == 0 ? Random.Range(0, BasePosRange) : Random.Range(1 - BasePosRange, 1);

            return _battleScreenView.GoalEnemyI +
                (_battleScreenView.GoalEnemyD - _battleScreenView.GoalEnemyI) * positionRamdom;
        }

        /// <summary>
        /// End-biased point on the middle line using MidPosRange; for example, t=0.85 between
        /// (0,0,0) and (20,0,0) gives (17,0,0).
        /// </summary>
        public Vector3 GetMidRandomPos()
        {
            // Returns a position near one of the ends of the middle line.
            float positionRamdom = Random.Range(0, 2) == 0 ? Random.Range(0, MidPosRange) : Random.Range(1 - MidPosRange, 1);

            return _battleScreenView.GoalMidI +
                (_battleScreenView.GoalMidD - _battleScreenView.GoalMidI) * positionRamdom;
        }
        #endregion

        #region Getters

        /// <summary>
        /// Gets the battle screen.
        /// </summary>
        /// <value>The battle screen.</value>
        public static BattleScreenController ScreenController
        {
            get
            {
                // Looks the screen up through the ScreenManager singleton on every access, without
                // caching.
                return Singleton<ScreenManager>.Instance.GetScreen<BattleScreenController>();
            }
        }

        public Camera BattleCamera
        {
            get { return _battleScreenView.Camera; }
        }

        #endregion

        #region Privates methods

        /// <summary>
        /// The only writer of _transitionFromBuilder.
        /// </summary>
        private void InitTransition(bool fromBuilder)
        {
            _transitionFromBuilder = fromBuilder;
        }

        #endregion
    }
}
