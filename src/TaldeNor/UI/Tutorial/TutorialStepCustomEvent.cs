using System;

namespace TaldeNor.UI
{
    /// <summary>
    /// Waits for a game event. On start it calls subscribe(true, customData), which hooks the
    /// handlers that call TutorialManager.NextStep; when that call ends the step it calls
    /// subscribe(false, customData) to unhook them.
    /// </summary>
    public class TutorialStepCustomEvent : TutorialStep
    {
        private readonly Action<bool, object> _subscribe;
        private readonly object _customData;

        public TutorialStepCustomEvent(Action<bool, object> subscribe, object customData = null)
        {
            _subscribe = subscribe;
            _customData = customData;
        }

        internal override bool Begin(TutorialTimeline timeline)
        {
            _subscribe(true, _customData);
            return false;
        }

        internal override bool Next()
        {
            return true;
        }

        internal override void End()
        {
            _subscribe(false, _customData);
        }
    }
}
