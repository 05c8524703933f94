/*
 * Boots the game once at launch. Awake sets a 60 fps target, starts the Facebook SDK and
 * configures AppsFlyer. Start initializes the economy, user and analytics managers, subscribes to
 * manager events and defers economy data loading by one frame. From there a chain of events drives
 * startup: finished economy data initializes the object pool, a ready pool initializes every
 * remaining manager and queues the screens, and Loading's all-loaded event either resumes the
 * tutorial at a corrected step or enables saving and shows the builder screens. DontDestroyOnLoad
 * keeps this object, and so these handlers, alive across scene changes.
 */
using Facebook.Unity;

using System;
using System.Collections;
using UnityEngine;

using ClashOfClickers.Managers;
using AlleTro;
using Reports;

namespace ClashOfClickers {
    public class Startup : MonoBehaviour {

        /// <summary>
        /// Start hides this alert at launch.
        /// </summary>
        [SerializeField]
        private GameObject _slowConnectionAlert;

        /// <summary>
        /// Handed to EconomyManager.Init in Start.
        /// </summary>
        [SerializeField]
        private GoogleSpreadsheet _googleSpreadSheet;


        float _startTime;

        bool tokenSent = false;

        #region Mono

        /// <summary>
        /// Awake runs before Start, so the frame rate and both SDKs are configured before any
        /// manager is initialized.
        /// </summary>
        void Awake () {
            Debug.Log ("Startup: Awake");

            // Framerate
            Application.targetFrameRate = 60;


            //Analytics
            InitDelegate initDelegate = () => {
                // ActivateApp is placed inside the init callback so it only runs once FB.Init has
                // finished.
                FB.ActivateApp ();
            };
            FB.Init (initDelegate);

            // Configures AppsFlyer with the dev key and with the bundle identifier as the app ID.
            AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID (Application.bundleIdentifier);
            // Unscaled time, so a later Time.timeScale change does not affect the recorded start
            // moment.
            _startTime = Time.unscaledTime;
        }

        void Start () {
            Debug.Log ("Startup: Start");

            // No destruir este script entre cambios de escena
            DontDestroyOnLoad (this);

            // Desactivar por defecto el slow conection
            _slowConnectionAlert.SetActive (false);

            // Only Init runs here. The economy's LoadData waits for the coroutine below.
            EconomyManager.Instance.Init (_googleSpreadSheet);
            Managers.UserManager.Instance.Init ();
            PluginsTemplate.Managers.AnalyticsManager.Instance.Init ();

            // Handlers are attached before the coroutine runs LoadData, so OnLoadDataFinish cannot
            // fire before anyone is listening.
            AddListeners ();
            PluginsTemplate.Managers.AnalyticsManager.Instance.SendScreen ("LoadScreen");
            PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventLoadScreen ();

            BreadCrumbsReport.Log("LoadScreen");

            Sounds.LoadData ();

            // Continues startup in StartGameCoroutine, which resumes on a later frame.
            StartCoroutine (StartGameCoroutine ());

        }



        #endregion

        IEnumerator StartGameCoroutine () {

            // Resumes on the next frame, so LoadData runs after Start has returned.
            yield return null;

            LoadGameData ();
        }


        void LoadGameData () {
            EconomyManager.Instance.LoadData ();
        }

        /// <summary>
        /// Each event is unsubscribed before being subscribed, so calling this twice still leaves
        /// exactly one subscription per handler.
        /// </summary>
        void AddListeners () {
            PoolManager.Instance.OnPoolInitialized -= OnPoolInitializedHandler;
            PoolManager.Instance.OnPoolInitialized += OnPoolInitializedHandler;

            EconomyManager.Instance.OnLoadDataFinish -= OnLoadDataFinishHandler;
            EconomyManager.Instance.OnLoadDataFinish += OnLoadDataFinishHandler;

            EconomyManager.Instance.OnNewDataDownloaded -= OnNewDataDownloadedHandler;
            EconomyManager.Instance.OnNewDataDownloaded += OnNewDataDownloadedHandler;
        }

        void RemoveListeners () {
            PoolManager.Instance.OnPoolInitialized -= OnPoolInitializedHandler;
            EconomyManager.Instance.OnLoadDataFinish -= OnLoadDataFinishHandler;
        }

        /// <summary>
        /// Second step of the chain: economy data has loaded, so the pool can be initialized. The
        /// pool's OnPoolInitialized then leads to LoadGameScenes.
        /// </summary>
        void OnLoadDataFinishHandler () {

            // Inicializar el pool de manager
            Managers.PoolManager.Instance.Init ();
        }

        void OnNewDataDownloadedHandler () {

        }

        /// <summary>
        /// Third step: the pool is ready, so managers and screens can be set up.
        /// </summary>
        void OnPoolInitializedHandler (PoolManager sender, EventArgs e) {
            // Load scenes
            LoadGameScenes ();
        }

        /// <summary>
        /// Post-load setup for economy and user, plus the economy caches, runs before the other
        /// managers start. UserManager.InitPostManagersLoad runs after most of them. Passive
        /// modifiers and hero power-ups are computed only once every Init in this method has run.
        /// </summary>
        void LoadGameScenes () {

            EconomyManager.Instance.InitPostDocumentLoad ();
            Managers.UserManager.Instance.InitPostDocumentLoad ();
            EconomyManager.Instance.InitCaches ();


            // Iniciar/Configurar el resto de managers
            Managers.EventManager.Instance.Init ();
            Managers.BehaviourModifiersManager.Instance.Init ();
            Managers.GachaManager.Instance.Init ();
            Managers.GameBuilderManager.Instance.Init ();
            Managers.GameBattleManager.Instance.Init ();
            Managers.OfferingManager.Instance.Init ();

            Managers.HeroesManager.Instance.Init ();
            Managers.MetaSkillManager.Instance.Init ();

            Managers.BattleRewardManager.Instance.Init ();
            Managers.BuilderCrowRewardManager.Instance.Init ();
            Managers.PowerupManager.Instance.Init ();
            FastForwardManager.Instance.Init ();
            Managers.LeaderboardAchievementsManager.Instance.Init ();
            Managers.RateManager.Instance.Init ();
            Managers.CallToActionManager.Instance.Init ();
            Managers.UserManager.Instance.InitPostManagersLoad ();
            Managers.PurchasesManager.Instance.Init ();
            PluginsTemplate.Managers.InAppsManager.Instance.Init ();

            // Computed after every manager's Init above has returned.
            Managers.BehaviourModifiersManager.Instance.ComputeGlobalPassiveModifiers ();
            Managers.HeroesManager.Instance.ComputePowerUps ();


            // Pre-cargamos las pantallas, pero solo se activan las que debe activar el tutorial
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BattleScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHUDScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BattleHUDScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHUDMenuScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderPanelUpgradesScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderShipUpgradesScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderPanelHeroesScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHeroInfoScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderMerchantScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderGachaScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderPrefightScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderRewardScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderShopMainScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderPanelPrestigeScreenController> ();
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderSkillTreeScreenController> ();

            // The popups screen is requested here without an argument, then again below with true
            // to get the instance to show.
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.PopupsScreenController> ();
            PrestigeManager.Instance.Init ();



            // Show Pop-Ups Screen
            UI.PopupsScreenController popupScreen = TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.PopupsScreenController> (true);
            // Pushed with 75 as the first ShowParameters value, compared with 5, 20 and 40 for the
            // builder screens pushed later.
            TaldeNor.UI.ScreenManager.Instance.ShowScreen (popupScreen, new TaldeNor.UI.ScreenManager.ShowParameters (75, 0f, 0f, true, TaldeNor.UI.ScreenManager.ShowMode.Push, 0f, null, null));


            // The tutorial screen is requested only while the tutorial is unfinished.
            if (Managers.UserManager.Instance.CurrentTutorial != Documents.User.TutorialState.DONE) {
                UI.TutorialScreenController tutorialScreenController = TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.TutorialScreenController> (inmediate: false);
            }

            // The three builder screens requested asynchronously above are requested again with
            // inmediate set to true.
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderScreenController> (inmediate: true);
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHUDScreenController> (inmediate: true);
            TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHUDMenuScreenController> (inmediate: true);

            // Final step: waits for Loading to report that everything has loaded.
            Loading.OnAllLoaded += OnAllLoadedHandler;
        }

        /// <summary>
        /// Unsubscribes first so the static event triggers this handler only once, even if
        /// OnAllLoaded fires again.
        /// </summary>
        void OnAllLoadedHandler (Loading sender, EventArgs e) {
            Loading.OnAllLoaded -= OnAllLoadedHandler;

            // An unfinished tutorial is resumed after its saved step is adjusted to the player's
            // progress. The checks run in order on the current value. For example, UPGRADE_SHIP
            // with ship level 2 becomes TAP_SWIPE_ORB_3. No later check matches that value, so it
            // is kept.
            if (Managers.UserManager.Instance.CurrentTutorial != Documents.User.TutorialState.DONE) {
                // Launch tutorial
                if (Managers.UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.WIN_FIRST_BATTLE) {
                    // The stage is reset to 0 whenever the step is WIN_FIRST_BATTLE, whether or
                    // not the player has units.
                    Managers.UserManager.Instance.SetStage (0);
                    if (!Managers.UserManager.Instance.HasUnits ()) {
                        Managers.UserManager.Instance.CurrentTutorial = Documents.User.TutorialState.TAP_SWIPE_ORB_1;
                    }
                }

                if (Managers.UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.UPGRADE_SHIP && Managers.UserManager.Instance.Ship.CurrentLevel >= 1) {
                    Managers.UserManager.Instance.CurrentTutorial = Documents.User.TutorialState.TAP_SWIPE_ORB_3;
                }

                // Reads index 0, so the upgrade resources list must have at least one entry
                // whenever the step is UPGRADE_PURCHASE.
                if (Managers.UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.UPGRADE_PURCHASE && Managers.UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[0].Level >= 1) {
                    Managers.UserManager.Instance.CurrentTutorial = Documents.User.TutorialState.UNLOCK_BUILDINGS;
                }

                // A player saved at a battle step but holding no units is sent back to the orb
                // step that precedes that battle.
                if (Managers.UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.NORMAL_BATTLE_1 && !Managers.UserManager.Instance.HasUnits ()) {
                    Managers.UserManager.Instance.CurrentTutorial = Documents.User.TutorialState.TAP_SWIPE_ORB_2;
                }

                if (Managers.UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.NORMAL_BATTLE_2 && !Managers.UserManager.Instance.HasUnits ()) {
                    Managers.UserManager.Instance.CurrentTutorial = Documents.User.TutorialState.TAP_SWIPE_ORB_3;
                }

                // Starts the tutorial at the adjusted step.
                UI.TutorialScreenController.RunTutorial (Managers.UserManager.Instance.CurrentTutorial);
            } else {
                // Saving is switched on here only for players who have finished the tutorial.
                Managers.UserManager.Instance.ActiveSave = true;


                // Three building flags, seven builder-menu flags and five notification flags. Each
                // index's meaning is defined by GameBuilderManager.
                Managers.GameBuilderManager.Instance.AllowGenerationOnBuildings (new bool[] { true, true, true }, true);
                Managers.GameBuilderManager.Instance.AllowBuilderMenu (new bool[] { true, true, true, true, true, true, true }, true);
                Managers.GameBuilderManager.Instance.NotificationBuilderMenu (new bool[] { false, false, false, false, false });


                // Show Builder Screen
                UI.BuilderScreenController builderScreenController = TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderScreenController> (inmediate: true);
                UI.BuilderHUDScreenController builderHUDScreenController = TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHUDScreenController> (inmediate: true);
                UI.BuilderHUDMenuScreenController builderHUDMenuScreenController = TaldeNor.UI.ScreenManager.Instance.LoadAsyncOrGetScreen<UI.BuilderHUDMenuScreenController> (inmediate: true);

                // The builder is configured in normal mode with prefight enabled before it is
                // shown.
                builderScreenController.ConfigureBuilder (Managers.GameBuilderManager.BuilderMode.Normal, enablePrefight: true);

                // The builder, its HUD and its menu are pushed in that order, with first
                // ShowParameters values 5, 20 and 40.
                TaldeNor.UI.ScreenManager.Instance.ShowScreen (builderScreenController, new TaldeNor.UI.ScreenManager.ShowParameters (5, 0f, 0f, true, TaldeNor.UI.ScreenManager.ShowMode.Push, 0f, null, null));
                TaldeNor.UI.ScreenManager.Instance.ShowScreen (builderHUDScreenController, new TaldeNor.UI.ScreenManager.ShowParameters (20, 0f, 0f, true, TaldeNor.UI.ScreenManager.ShowMode.Push, 0f, null, null));
                TaldeNor.UI.ScreenManager.Instance.ShowScreen (builderHUDMenuScreenController, new TaldeNor.UI.ScreenManager.ShowParameters (40, 0f, 0f, true, TaldeNor.UI.ScreenManager.ShowMode.Push, 0f, null, null));
            }
        }
    }
}
