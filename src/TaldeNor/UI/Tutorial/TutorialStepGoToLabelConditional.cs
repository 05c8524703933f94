using System;

namespace TaldeNor.UI
{
    /// <summary>
    /// Asks the condition with the custom data, runs onTrue or onFalse with it if given, and goes
    /// on from labelTrue or labelFalse.
    /// </summary>
    public class TutorialStepGoToLabelConditional : TutorialStep
    {
        private readonly Func<object, bool> _condition;
        private readonly string _labelTrue;
        private readonly string _labelFalse;
        private readonly Action<object> _onTrue;
        private readonly Action<object> _onFalse;
        private readonly object _customData;

        public TutorialStepGoToLabelConditional(Func<object, bool> condition, string labelTrue, string labelFalse,
                                                Action<object> onTrue = null, Action<object> onFalse = null, object customData = null)
        {
            _condition = condition;
            _labelTrue = labelTrue;
            _labelFalse = labelFalse;
            _onTrue = onTrue;
            _onFalse = onFalse;
            _customData = customData;
        }

        /// <summary>
        /// Returns true with no waiting, unlike a waiting step, which returns false and calls
        /// StepEnded later.
        /// </summary>
        internal override bool Begin(TutorialTimeline timeline)
        {
            // The condition is asked once. The chosen callback runs before the jump, and both get
            // the same custom data.
            bool result = _condition(_customData);
            Action<object> action = result ? _onTrue : _onFalse;
            if (action != null)
            {
                action(_customData);
            }
            timeline.JumpTo(result ? _labelTrue : _labelFalse);
            return true;
        }
    }
}
