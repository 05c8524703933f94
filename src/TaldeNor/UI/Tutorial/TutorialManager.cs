using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Runs tutorial timelines, several at once if asked: each goes on by itself through steps
    /// that end at once, waits at the others, and leaves the running list when its last step
    /// ends. NextStep ends a running timeline's step that waits for a game event; called at any
    /// other step it does nothing, so a repeated event cannot skip steps.
    /// </summary>
    public class TutorialManager : Singleton<TutorialManager>
    {
        public delegate void TutorialEventHandler(TutorialTimeline timeline);

        public event TutorialEventHandler OnTutorialStart;
        public event TutorialEventHandler OnTutorialFinished;

        private readonly List<TutorialTimeline> _running = new List<TutorialTimeline>();

        /// <summary>
        /// Starts the timeline from its first step, or starts it over if it is running.
        /// </summary>
        public void StartTutorial(TutorialTimeline timeline)
        {
            if (!_running.Contains(timeline))
            {
                _running.Add(timeline);
            }
            if (OnTutorialStart != null)
            {
                OnTutorialStart(timeline);
            }
            timeline.Start(this);
        }

        public void NextStep(TutorialTimeline timeline)
        {
            if (_running.Contains(timeline))
            {
                timeline.Next();
            }
        }

        public bool IsTutorialRunning(TutorialTimeline timeline)
        {
            return _running.Contains(timeline);
        }

        internal void Finish(TutorialTimeline timeline)
        {
            _running.Remove(timeline);
            if (OnTutorialFinished != null)
            {
                OnTutorialFinished(timeline);
            }
        }

        private void Update()
        {
            foreach (TutorialTimeline timeline in new List<TutorialTimeline>(_running))
            {
                if (_running.Contains(timeline))
                {
                    timeline.Tick(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }
    }
}
