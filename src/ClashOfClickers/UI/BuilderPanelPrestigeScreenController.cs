/*
 * Controls the prestige panel screen, which the screen manager keeps alive, and connects its
 * buttons and the builder manager's prestige animation events to handlers. OnScreenLoaded must run
 * first, because it caches the typed view that every other member uses. Handlers are attached
 * while controls are enabled and detached when they are disabled. When the prestige animation
 * starts, building generation and the builder menu entries are switched off and the view plays its
 * animation; when it ends, they are switched back on.
 */
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI {
    public class BuilderPanelPrestigeScreenController : ScreenController {
        BuilderPanelPrestigeScreenView _builderPanelPrestigeScreenView;

        public override string SceneName { get { return "SCR_BuilderPrestige"; } }

        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        /// <summary>
        /// Looks the screen up through ScreenManager on every access rather than caching it.
        /// </summary>
        public static BuilderPanelPrestigeScreenController ScreenController
        {
            get { return Singleton<ScreenManager>.Instance.GetScreen<BuilderPanelPrestigeScreenController>(); }
        }

        /// <summary>
        /// Both delays come straight from the view, so they are only available after OnScreenLoaded
        /// has cached it.
        /// </summary>
        public float RaysDelay { get { return _builderPanelPrestigeScreenView.RaysDelay; } }
        public float BigRayDelay { get { return _builderPanelPrestigeScreenView.BigRayDelay; } }

        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();
            _builderPanelPrestigeScreenView = _screenView as BuilderPanelPrestigeScreenView;
        }

        public override void OnScreenClose()
        {
        }

        public override void OnScreenDestroy()
        {
        }

        /// <summary>
        /// Runs on every activation: it sends the analytics screen event and a breadcrumb,
        /// re-initialises the view, then plays the panel-enter sound.
        /// </summary>
        public override void OnScreenActivate()
        {
            Singleton<AnalyticsManager>.Instance.SendScreen("MenuPrestige", true);
            Reports.BreadCrumbsReport.Log("MenuPrestige");
            _builderPanelPrestigeScreenView.Init();
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter, 1, 0, 1);
        }

        public override void OnScreenDeactivate()
        {
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Each handler is removed before being added, so enabling controls twice still
                // leaves a single subscription.
                _builderPanelPrestigeScreenView.CloseBtt.OnInputClickEvent -= OnCloseScreenHandler;
                _builderPanelPrestigeScreenView.CloseBtt.OnInputClickEvent += OnCloseScreenHandler;

                _builderPanelPrestigeScreenView.OpenSkillTreeBtt.OnInputClickEvent -= OnOpenSkillTreeHandler;
                _builderPanelPrestigeScreenView.OpenSkillTreeBtt.OnInputClickEvent += OnOpenSkillTreeHandler;

                _builderPanelPrestigeScreenView.DoPrestigeBtt.OnInputClickEvent -= OnDoPrestigeHandler;
                _builderPanelPrestigeScreenView.DoPrestigeBtt.OnInputClickEvent += OnDoPrestigeHandler;

                Singleton<GameBuilderManager>.Instance.OnPrestigeStartAnim -= OnPrestigeStartAnimHandler;
                Singleton<GameBuilderManager>.Instance.OnPrestigeStartAnim += OnPrestigeStartAnimHandler;

                Singleton<GameBuilderManager>.Instance.OnPrestigeEndAnim -= OnPrestigeEndAnimHandler;
                Singleton<GameBuilderManager>.Instance.OnPrestigeEndAnim += OnPrestigeEndAnimHandler;
            }
            else
            {
                _builderPanelPrestigeScreenView.CloseBtt.OnInputClickEvent -= OnCloseScreenHandler;
                _builderPanelPrestigeScreenView.OpenSkillTreeBtt.OnInputClickEvent -= OnOpenSkillTreeHandler;
                _builderPanelPrestigeScreenView.DoPrestigeBtt.OnInputClickEvent -= OnDoPrestigeHandler;

                Singleton<GameBuilderManager>.Instance.OnPrestigeStartAnim -= OnPrestigeStartAnimHandler;
                Singleton<GameBuilderManager>.Instance.OnPrestigeEndAnim -= OnPrestigeEndAnimHandler;
            }
        }

        public void EnableSkillTreeNotification(bool enable)
        {
            _builderPanelPrestigeScreenView.EnableSkillTreeNotification(enable);
        }

        /// <summary>
        /// Loads or gets the skill tree screen and shows it in Replace mode after a 0.1 second
        /// delay. This screen slides out left by one screen width while the skill tree slides in
        /// from the right.
        /// </summary>
        public void OpenSkillTree()
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);
            BuilderSkillTreeScreenController screenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderSkillTreeScreenController>(true);
            Singleton<ScreenManager>.Instance.ShowScreen(screenController,
                new ScreenManager.ShowParameters(
                    61,
                    0,
                    0,
                    keepParameters: true,
                    showMode: ScreenManager.ShowMode.Replace,
                    timeDelay: 0.1f,
                    transitionOut: new ScreenTransitionHorizontal(-Screen.width),
                    transitionIn: new ScreenTransitionHorizontal(Screen.width)));
        }

        /// <summary>
        /// Closing goes through the HUD menu screen's CloseOpenMenu rather than through this
        /// screen.
        /// </summary>
        void OnCloseScreenHandler(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose, false);
            BuilderHUDMenuScreenController builderHUDMenuScreenController =
               Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>();
            builderHUDMenuScreenController.CloseOpenMenu(true);
        }

        void OnOpenSkillTreeHandler(IControlInput controlInput, PointerEventData eventData)
        {
            OpenSkillTree();
        }

        /// <summary>
        /// The button only opens the confirmation popup; the prestige itself is not started here.
        /// </summary>
        void OnDoPrestigeHandler(IControlInput controlInput, PointerEventData eventData)
        {
            PopupsScreenController.PrestigeConfirmationPopup.Show(true, true);
        }

        void OnPrestigeStartAnimHandler(object sender, EventArgs e)
        {
            // New bool arrays default to all false, so this passes three false building flags and
            // seven false menu flags.
            Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[3], false);
            Singleton<GameBuilderManager>.Instance.AllowBuilderMenu(new bool[7], false);

            Singleton<AudioManager>.Instance.PlayAudio(Sounds.Prestige, false);

            _builderPanelPrestigeScreenView.StartAnimation();
        }

        void OnPrestigeEndAnimHandler(object sender, EventArgs e)
        {
            // All-true arrays of the same lengths, three and seven, switch everything back on
            // after the animation.
            Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[]{ true, true, true }, false);
            Singleton<GameBuilderManager>.Instance.AllowBuilderMenu(new bool[]{ true, true, true, true, true, true, true }, false);

            _builderPanelPrestigeScreenView.EndAnimation();
        }
    }
}
