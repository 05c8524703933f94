using System;
using System.Collections;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TaldeNor.UI
{
    /// <summary>
    /// Loads each screen's scene, and shows and closes screens on numbered channels. A channel is
    /// a stack of visible screens: Push adds on top, Replace closes the top one first, ReplaceAll
    /// closes every one first. Showing and closing run the screen's transition over unscaled game
    /// time, so screens still move while the game is paused. A closed screen stays loaded or is
    /// unloaded by its PersistenceHint.
    /// </summary>
    public class ScreenManager : Singleton<ScreenManager>
    {
        public enum ShowMode
        {
            Push,
            Replace,
            ReplaceAll
        }

        public enum PersistenceHint
        {
            KeepAlways,
            UnloadAlways
        }

        /// <summary>
        /// The channels of the builder menu panels, one each, under the popups of the 60s.
        /// </summary>
        public enum Channel
        {
            BuilderPanelPrestige = 50,
            BuilderPanelUpgrades = 51,
            BuilderShipUpgrades = 52,
            BuilderPanelHeroes = 53,
            BuilderPanelShop = 54
        }

        /// <summary>
        /// Where and how a screen is shown. The transition in plays after delayIn over timeDelay
        /// seconds; Replace plays the transition out on the screen it replaces. With
        /// keepParameters the screen keeps them, so a later close of that screen plays the
        /// transition out after delayOut.
        /// </summary>
        public class ShowParameters
        {
            internal readonly int Channel;
            internal readonly float DelayIn;
            internal readonly float DelayOut;
            internal readonly bool KeepParameters;
            internal readonly ShowMode Mode;
            internal readonly float TimeDelay;
            internal readonly ScreenTransition TransitionIn;
            internal readonly ScreenTransition TransitionOut;

            public ShowParameters(int channel, float delayIn = 0f, float delayOut = 0f, bool keepParameters = false, ShowMode showMode = ShowMode.Push,
                                  float timeDelay = 0f, ScreenTransition transitionIn = null, ScreenTransition transitionOut = null)
            {
                Channel = channel;
                DelayIn = delayIn;
                DelayOut = delayOut;
                KeepParameters = keepParameters;
                Mode = showMode;
                TimeDelay = timeDelay;
                TransitionIn = transitionIn;
                TransitionOut = transitionOut;
            }
        }

        private class TransitionRun
        {
            public Coroutine Coroutine;
            public ScreenTransition Transition;
            public GameObject View;
            public Vector3 BasePosition;
        }

        public delegate void ScreenLoadFinishEventHandler(ScreenController screenController);
        public delegate void ScreenTransitionEndEventHandler(ScreenController screenController, bool isTransitionIn);

        public event ScreenLoadFinishEventHandler OnScreenLoadFinish;
        public event ScreenTransitionEndEventHandler OnScreenTransitionEnd;

        private readonly Dictionary<Type, ScreenController> _screens = new Dictionary<Type, ScreenController>();
        private readonly List<ScreenController> _loadsInProgress = new List<ScreenController>();
        private readonly List<ScreenController> _loadsToAnnounce = new List<ScreenController>();
        private readonly Dictionary<int, List<ScreenController>> _channels = new Dictionary<int, List<ScreenController>>();
        private readonly Dictionary<ScreenController, ShowParameters> _keptParameters = new Dictionary<ScreenController, ShowParameters>();
        private readonly Dictionary<ScreenController, TransitionRun> _transitions = new Dictionary<ScreenController, TransitionRun>();

        /// <summary>
        /// Returns the screen, loading its scene first when it is not loaded. The stand-in's scenes
        /// build at once, so the screen comes back either way. As in Unity, where scene loads end on
        /// a later frame, OnScreenLoaded comes once the loads asked for together are in: at the end
        /// of the frame, or at once when inmediate or when the screen is shown. The load is
        /// announced through OnScreenLoadFinish at once when inmediate, else on the next frame.
        /// </summary>
        public T LoadAsyncOrGetScreen<T>(bool inmediate = false) where T : ScreenController, new()
        {
            T screen = GetScreen<T>();
            if (screen == null)
            {
                // A T made outside any scene only tells the scene's name; the scene holds the real one.
                string sceneName = new T().SceneName;
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                screen = FindObjectOfType<T>();
                if (screen == null)
                {
                    Debug.LogError("ScreenManager: the scene " + sceneName + " holds no " + typeof(T).Name);
                    return null;
                }
                _screens[typeof(T)] = screen;
                _loadsInProgress.Add(screen);
                if (_loadsInProgress.Count == 1)
                {
                    StartCoroutine(EndLoadsAtEndOfFrame());
                }
            }
            if (inmediate)
            {
                EndLoads();
            }
            if (inmediate && _loadsToAnnounce.Remove(screen))
            {
                NotifyScreenLoadFinish(screen);
            }
            return screen;
        }

        public T GetScreen<T>() where T : ScreenController
        {
            ScreenController screen;
            _screens.TryGetValue(typeof(T), out screen);
            return screen as T;
        }

        public bool IsScreenVisible<T>() where T : ScreenController
        {
            T screen = GetScreen<T>();
            return screen != null && ChannelOf(screen) != null;
        }

        public bool IsInTransitionOrLoadingState()
        {
            return _loadsInProgress.Count > 0 || _loadsToAnnounce.Count > 0 || _transitions.Count > 0;
        }

        public void ShowScreen(ScreenController screen, ShowParameters parameters)
        {
            if (screen == null)
            {
                Debug.LogError("ScreenManager: a screen that is not loaded cannot be shown");
                return;
            }
            if (_loadsInProgress.Contains(screen))
            {
                EndLoads();
            }
            List<ScreenController> channel = GetChannel(parameters.Channel);
            List<ScreenController> current = ChannelOf(screen);
            if (current != null)
            {
                // Already visible: it only moves to the top of the asked channel.
                current.Remove(screen);
                channel.Add(screen);
                return;
            }

            if (parameters.Mode == ShowMode.Replace && channel.Count > 0)
            {
                Close(channel[channel.Count - 1], parameters.TransitionOut, parameters.TimeDelay, 0f);
            }
            else if (parameters.Mode == ShowMode.ReplaceAll)
            {
                while (channel.Count > 0)
                {
                    Close(channel[channel.Count - 1], parameters.TransitionOut, parameters.TimeDelay, 0f);
                }
            }

            channel.Add(screen);
            _keptParameters.Remove(screen);
            if (parameters.KeepParameters)
            {
                _keptParameters[screen] = parameters;
            }
            SetViewActive(screen, true);
            screen.OnScreenActivate();
            StartTransition(screen, true, parameters.TransitionIn, parameters.TimeDelay, parameters.DelayIn);
        }

        /// <summary>
        /// Closes the screen with the transition out of the parameters it keeps, if any.
        /// </summary>
        public void CloseScreen(ScreenController screen)
        {
            ShowParameters kept;
            if (screen == null)
            {
                return;
            }
            if (_keptParameters.TryGetValue(screen, out kept))
            {
                Close(screen, kept.TransitionOut, kept.TimeDelay, kept.DelayOut);
            }
            else
            {
                Close(screen, null, 0f, 0f);
            }
        }

        /// <summary>
        /// Closes the top screen of the channel with the transition given, else as CloseScreen(screen).
        /// </summary>
        public void CloseScreen(int channel, ScreenTransition transition = null, float time = 0f)
        {
            List<ScreenController> screens = GetChannel(channel);
            if (screens.Count == 0)
            {
                return;
            }
            if (transition == null)
            {
                CloseScreen(screens[screens.Count - 1]);
            }
            else
            {
                Close(screens[screens.Count - 1], transition, time, 0f);
            }
        }

        public void CloseAllScreens(int channel, bool animateTransition, ScreenTransition transition, float time)
        {
            List<ScreenController> screens = GetChannel(channel);
            while (screens.Count > 0)
            {
                Close(screens[screens.Count - 1], animateTransition ? transition : null, time, 0f);
            }
        }

        private IEnumerator EndLoadsAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            EndLoads();
        }

        /// <summary>
        /// The loads asked for so far are in: each screen finds its view, which waits hidden.
        /// </summary>
        private void EndLoads()
        {
            List<ScreenController> loaded = new List<ScreenController>(_loadsInProgress);
            _loadsInProgress.Clear();
            foreach (ScreenController screen in loaded)
            {
                screen.OnScreenLoaded();
                SetViewActive(screen, false);
                _loadsToAnnounce.Add(screen);
            }
        }

        private void Update()
        {
            if (_loadsToAnnounce.Count > 0)
            {
                List<ScreenController> loaded = new List<ScreenController>(_loadsToAnnounce);
                _loadsToAnnounce.Clear();
                foreach (ScreenController screen in loaded)
                {
                    NotifyScreenLoadFinish(screen);
                }
            }
        }

        private void Close(ScreenController screen, ScreenTransition transition, float time, float delay)
        {
            List<ScreenController> channel = ChannelOf(screen);
            if (channel == null)
            {
                return;
            }
            channel.Remove(screen);
            screen.OnControlsActivate(false);
            StartTransition(screen, false, transition, time, delay);
        }

        private void StartTransition(ScreenController screen, bool isTransitionIn, ScreenTransition transition, float time, float delay)
        {
            // A transition still running on this screen is cut short, and its view put back in place.
            TransitionRun previous;
            if (_transitions.TryGetValue(screen, out previous))
            {
                _transitions.Remove(screen);
                StopCoroutine(previous.Coroutine);
                if (previous.Transition != null)
                {
                    previous.Transition.Apply(previous.View, previous.BasePosition, 1f);
                }
            }

            if ((transition == null || time <= 0f) && delay <= 0f)
            {
                EndTransition(screen, isTransitionIn);
                return;
            }
            TransitionRun run = new TransitionRun();
            run.Transition = transition;
            run.View = screen.View != null ? screen.View.gameObject : screen.gameObject;
            run.BasePosition = run.View.transform.localPosition;
            _transitions[screen] = run;
            run.Coroutine = StartCoroutine(Transition(screen, isTransitionIn, run, time, delay));
        }

        private IEnumerator Transition(ScreenController screen, bool isTransitionIn, TransitionRun run, float time, float delay)
        {
            for (float t = 0f; t < delay; t += Time.unscaledDeltaTime)
            {
                yield return null;
            }
            if (run.Transition != null)
            {
                for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
                {
                    run.Transition.Apply(run.View, run.BasePosition, isTransitionIn ? t / time : 1f - t / time);
                    yield return null;
                }
                run.Transition.Apply(run.View, run.BasePosition, 1f);
            }
            _transitions.Remove(screen);
            EndTransition(screen, isTransitionIn);
        }

        private void EndTransition(ScreenController screen, bool isTransitionIn)
        {
            if (isTransitionIn)
            {
                screen.OnControlsActivate(true);
            }
            screen.OnTransitionEnd(isTransitionIn);
            if (OnScreenTransitionEnd != null)
            {
                OnScreenTransitionEnd(screen, isTransitionIn);
            }
            if (isTransitionIn)
            {
                return;
            }

            screen.OnScreenDeactivate();
            SetViewActive(screen, false);
            screen.OnScreenClose();
            _keptParameters.Remove(screen);
            if (screen.Persistence == PersistenceHint.UnloadAlways)
            {
                screen.OnScreenDestroy();
                _screens.Remove(screen.GetType());
                Scene scene = screen.gameObject.scene;
                // Turned off at once so that a reload before the unload ends finds only the new copy.
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    root.SetActive(false);
                }
                SceneManager.UnloadSceneAsync(scene);
            }
        }

        private void NotifyScreenLoadFinish(ScreenController screen)
        {
            if (OnScreenLoadFinish != null)
            {
                OnScreenLoadFinish(screen);
            }
        }

        private static void SetViewActive(ScreenController screen, bool active)
        {
            if (screen.View != null)
            {
                screen.View.gameObject.SetActive(active);
            }
        }

        private List<ScreenController> GetChannel(int channel)
        {
            List<ScreenController> screens;
            if (!_channels.TryGetValue(channel, out screens))
            {
                screens = new List<ScreenController>();
                _channels[channel] = screens;
            }
            return screens;
        }

        private List<ScreenController> ChannelOf(ScreenController screen)
        {
            foreach (List<ScreenController> screens in _channels.Values)
            {
                if (screens.Contains(screen))
                {
                    return screens;
                }
            }
            return null;
        }
    }
}
