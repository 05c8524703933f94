namespace TaldeNor.UI
{
    /// <summary>
    /// One step of a tutorial timeline. A step either ends as soon as it starts or waits: for
    /// time, for a control input, or for TutorialManager.NextStep.
    /// </summary>
    public abstract class TutorialStep
    {
        /// <summary>
        /// Starts the step; true when it has already ended.
        /// </summary>
        internal abstract bool Begin(TutorialTimeline timeline);

        /// <summary>
        /// One frame of a waiting step; true when it has ended.
        /// </summary>
        internal virtual bool Tick(float deltaTime, float unscaledDeltaTime)
        {
            return false;
        }

        /// <summary>
        /// TutorialManager.NextStep reached this step; true when that ends it.
        /// </summary>
        internal virtual bool Next()
        {
            return false;
        }

        /// <summary>
        /// The step has ended, or its timeline restarted while it waited.
        /// </summary>
        internal virtual void End()
        {
        }
    }
}
