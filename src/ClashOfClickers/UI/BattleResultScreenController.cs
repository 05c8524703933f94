/*
 * Drives the battle result screen, which is marked UnloadAlways. On activation it logs the screen,
 * resets the view, releases all spawned notifications and battle effects, plays the victory or
 * defeat animation depending on GameBattleManager's state, fades the battle music, resets the
 * battle manager and closes the battle HUD. Taps are ignored until a 1.3 s coroutine enables them;
 * the continue handler then closes this screen, shows the builder HUD and, inside the
 * cloud-transition callback, closes the battle screen and shows the builder and builder menu
 * screens.
 */
using System.Collections.Generic;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Reports;
using PluginsTemplate.Managers;
using System.Collections;

namespace ClashOfClickers.UI
{
    public class BattleResultScreenController : ScreenController
    {
        public override string SceneName { get { return "SCR_BattleResult"; } }
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.UnloadAlways; } }
        /// <summary>
        /// Looks the instance up in ScreenManager on every access rather than caching it.
        /// </summary>
        public static BattleResultScreenController ScreenController { get { return ScreenManager.Instance.GetScreen<BattleResultScreenController>(); } }

        BattleResultScreenView _battleResultScreenView;

        bool _tapToContinueEnabled;

        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();
            // The cast yields null if the loaded view is not a BattleResultScreenView, and every
            // later method dereferences this field.
            _battleResultScreenView = _screenView as BattleResultScreenView;
        }

        public override void OnScreenClose()
        {
        }

        public override void OnScreenDestroy()
        {
        }

        public override void OnScreenActivate()
        {
            AnalyticsManager.Instance.SendScreen("ResultScreen", true);
            BreadCrumbsReport.Log("ResultScreen");
            _battleResultScreenView.Init();

            GameBattleManager.Instance.NotificationSpawnManager.ReleaseAll();
            GameBattleManager.Instance.FXBattleSpawnManager.ReleaseAll();

            // Any state other than Win, not only an explicit loss, leads to the defeat animation.
            if (GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Win)
            {
                _battleResultScreenView.StartVictoryAnimation();
            }
            else
            {
                _battleResultScreenView.StartDefeatAnimation();
            }

            _battleResultScreenView.UpdateHeroesInfo();
            AudioManager.Instance.StartFade(Sounds.AudioBattleMusic, 0f, 1f, true);

            // Clearing the flag and stopping old coroutines first keeps a timer left over from an
            // earlier activation from enabling taps early.
            _tapToContinueEnabled = false;
            StopAllCoroutines();
            StartCoroutine(EnableTapToContinueCoroutine());

            // The Win check above reads State before this Reset runs, so it has to stay ahead of
            // this call.
            GameBattleManager.Instance.Reset();
            ScreenManager.Instance.CloseScreen(BattleHUDScreenController.ScreenController);
        }

        public override void OnScreenDeactivate()
        {
        }

        private IEnumerator EnableTapToContinueCoroutine()
        {
            yield return new WaitForSeconds(1.3f);
            _tapToContinueEnabled = true;
            _battleResultScreenView.ShowTapToContinue();
        }


        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing before adding keeps exactly one subscription even if controls are
                // enabled twice in a row.
                _battleResultScreenView.ContinueButton.OnInputClickEvent -= OnContinueButtonClick;
                _battleResultScreenView.ContinueButton.OnInputClickEvent += OnContinueButtonClick;
            }
            else
            {
                _battleResultScreenView.ContinueButton.OnInputClickEvent -= OnContinueButtonClick;
            }
        }

        private void OnContinueButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!_tapToContinueEnabled)
                return;

            // All tweens are stopped before screens start closing, so none keep animating objects
            // on the screens being left.
            TweenManager.Instance.StopAll();
            ScreenManager.Instance.CloseScreen(ScreenController);
            ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>();
            ScreenManager.Instance.ShowScreen(BuilderHUDScreenController.ScreenController, new ScreenManager.ShowParameters(20, 0.0f, 0.0f, true));

            // The callback runs whenever the transition invokes it; StartPostTransition below is
            // called immediately, not from inside the callback.
            BuilderHUDScreenController.ScreenController.StartCloudTransition(() =>
            {
                BuilderHUDScreenController.ScreenController.SetActiveRootHUD(true);
                ScreenManager.Instance.CloseScreen(BattleScreenController.ScreenController);
                // The builder is configured for the other battle FTUE mode when the battle was in
                // FTUE mode, otherwise for normal mode.
                if (GameBattleManager.Instance.IsModeBattleFtue())
                {
                    BuilderScreenController.ScreenController.ConfigureBuilder(GameBuilderManager.BuilderMode.OtherBattleFtue, true);
                }
                else
                {
                    BuilderScreenController.ScreenController.ConfigureBuilder(GameBuilderManager.BuilderMode.Normal, true);
                }
                ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>();
                ScreenManager.Instance.ShowScreen(BuilderScreenController.ScreenController, new ScreenManager.ShowParameters(5, 0.0f, 0.0f, true));
                ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>();
                ScreenManager.Instance.ShowScreen(BuilderHUDMenuScreenController.ScreenController, new ScreenManager.ShowParameters(40, 0.0f, 0.0f, true));
            });

            GameBattleManager.Instance.StartPostTransition();
        }
    }
}
