/*
 * Tutorial screen controller, one part of a partial class: it keeps a timeline field for each
 * tutorial step, flags for the free tutorials that are running, and coroutine and pointer state.
 * On load it caches the typed view and subscribes to tutorial start/finish events and screen
 * transition ends. On destroy it removes the same handlers. A static flag records whether a free
 * tutorial is running, and setting it also settles a pending offline earnings popup.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ClashOfClickers.UI
{
    public partial class TutorialScreenController : ScreenController
    {
        private TutorialScreenView _tutorialScreenView;
        private TaldeNor.UI.ScreenController _screenController;
        private CocInt _orbsRecollected;
        private const string rewardLb = "REWARD TO GIVE";
        private const string noRewardLb = "NO REWARD TO GIVE";
        private int _winBattles;
        
        private TutorialTimeline _tutorialTapSwipeOrb;
        private TutorialTimeline _tutorialRecruitUnits;
        private TutorialTimeline _tutorialWinFirstBattle;
        private TutorialTimeline _tutorialWinFirstBattleTotem;
        private TutorialTimeline _tutorialUpgradePurchase;
        private TutorialTimeline _tutorialUnlockBuildings;
        private TutorialTimeline _tutorialNormalBattle;
        private TutorialTimeline _tutorialNormalBattleTotem;
        private TutorialTimeline _tutorialUpgradeShip;
        private TutorialTimeline _tutorialEvolveShip;
        private TutorialTimeline _tutorialGacha;
        private TutorialTimeline _tutorialUseHero;
        private TutorialTimeline _tutorialFree;
        private TutorialTimeline _tutorialFreeApples;
        private TutorialTimeline _tutorialFreePotions;
        private TutorialTimeline _tutorialFreeRankUp;
        private TutorialTimeline _tutorialFreePrestige;
        private TutorialTimeline _tutorialFreeSkillTree;
        
        private bool _runningFreeTutorialApples = false;
        private bool _runningFreeTutorialPotions = false;
        private bool _runningFreeTutorialRarity = false;
        private bool _runningFreeTutorialPrestige = false;
        private bool _runningFreeTutorialSkillTree = false;
        private bool _firstCheckFreeTutorials;
        
        private float targetTimeScale = 1f;
        private float targetTimeScaleDelta = 0.1f;
        private Coroutine _tapFeedbackCoroutine;
        private Coroutine _firstBattleUpdateCoroutine;
        private int _tapFeedbackTimesCounter;
        private Transform _buildingPointingAt;

        public override string SceneName { get { return "SCR_Tutorial"; } }
        public override float AudioVolume { get { return 1f; } }
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        /// <summary>
        /// Looks the screen up through the ScreenManager singleton on every access instead of
        /// caching it, so it always returns whatever instance the manager currently holds.
        /// </summary>
        public static TutorialScreenController ScreenController
        {
            get
            {
                return TaldeNor.DesignPatterns.Singleton<ScreenManager>.Instance.GetScreen<TutorialScreenController>();
            }
        }

        public static bool RunningFreeTutorial
        {
            get
            {
                return _runningFreeTutorial;
            }
            
            // Only this class can change the flag. Setting it to true while the offline earnings
            // popup is showing closes that popup and grants its earnings. Setting it to false only
            // stores the value.
            private set
            {
                _runningFreeTutorial = value;
                if (_runningFreeTutorial && PopupsScreenController.OfflineEarningsPopup.IsShowing)
                {
                    PopupsScreenController.OfflineEarningsPopup.CloseAndGiveOfflineEarnings();
                }
            }
        }

        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            // The as-cast yields null if the base view is not a TutorialScreenView, so later uses
            // of the view depend on the scene providing that type.
            _tutorialScreenView = _screenView as TutorialScreenView;

            // Removing each handler before adding it keeps exactly one subscription if the screen
            // loads more than once, so events never fire a handler twice. Removing an absent
            // handler is a no-op in C#.
            TutorialManager.Instance.OnTutorialStart -= OnTutorialStart;
            TutorialManager.Instance.OnTutorialStart += OnTutorialStart;

            TutorialManager.Instance.OnTutorialFinished -= OnTutorialFinished;
            TutorialManager.Instance.OnTutorialFinished += OnTutorialFinished;

            ScreenManager.Instance.OnScreenTransitionEnd -= OnScreenTransitionEnd;
            ScreenManager.Instance.OnScreenTransitionEnd += OnScreenTransitionEnd;
        }

        /// <summary>
        /// Unsubscribes from the singleton managers so they drop their references and stop calling
        /// handlers on a destroyed screen.
        /// </summary>
        public override void OnScreenDestroy()
        {
            TutorialManager.Instance.OnTutorialStart -= OnTutorialStart;
            TutorialManager.Instance.OnTutorialFinished -= OnTutorialFinished;
            ScreenManager.Instance.OnScreenTransitionEnd -= OnScreenTransitionEnd;
        }
    }
}
