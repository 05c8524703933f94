using System;

namespace TaldeNor.UI
{
    /// <summary>
    /// Runs its action with its custom data and goes straight on.
    /// </summary>
    public class TutorialStepExecute : TutorialStep
    {
        private readonly Action<object> _execute;
        private readonly object _customData;

        public TutorialStepExecute(Action<object> execute, object customData = null)
        {
            _execute = execute;
            _customData = customData;
        }

        internal override bool Begin(TutorialTimeline timeline)
        {
            _execute(_customData);
            return true;
        }
    }
}
