namespace TaldeNor.UI
{
    /// <summary>
    /// Waits the given seconds of game time, or of unscaled time when unscaledTime is set, so
    /// that the wait also passes while the tutorial holds the game paused.
    /// </summary>
    public class TutorialStepWaitSeconds : TutorialStep
    {
        private readonly float _seconds;
        private readonly bool _unscaledTime;
        private float _elapsed;

        public TutorialStepWaitSeconds(float seconds, bool unscaledTime = false)
        {
            _seconds = seconds;
            _unscaledTime = unscaledTime;
        }

        internal override bool Begin(TutorialTimeline timeline)
        {
            _elapsed = 0f;
            return _seconds <= 0f;
        }

        internal override bool Tick(float deltaTime, float unscaledDeltaTime)
        {
            _elapsed += _unscaledTime ? unscaledDeltaTime : deltaTime;
            return _elapsed >= _seconds;
        }
    }
}
