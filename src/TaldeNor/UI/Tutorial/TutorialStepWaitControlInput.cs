using System;
using UnityEngine.EventSystems;

namespace TaldeNor.UI
{
    /// <summary>
    /// Waits for a click on a control input. On start it calls onStart, and on the click onInput,
    /// each with the input, the name of its GameObject and its own custom data.
    /// </summary>
    public class TutorialStepWaitControlInput : TutorialStep
    {
        private readonly ControlInput _controlInput;
        private readonly Action<ControlInput, string, object> _onStart;
        private readonly object _startCustomData;
        private readonly Action<ControlInput, string, object> _onInput;
        private readonly object _inputCustomData;
        private TutorialTimeline _timeline;

        public TutorialStepWaitControlInput(ControlInput controlInput, Action<ControlInput, string, object> onStart = null, object startCustomData = null,
                                            Action<ControlInput, string, object> onInput = null, object inputCustomData = null)
        {
            _controlInput = controlInput;
            _onStart = onStart;
            _startCustomData = startCustomData;
            _onInput = onInput;
            _inputCustomData = inputCustomData;
        }

        /// <summary>
        /// Returns false, so the step stays open until a click calls StepEnded.
        /// </summary>
        internal override bool Begin(TutorialTimeline timeline)
        {
            _timeline = timeline;
            if (_onStart != null)
            {
                _onStart(_controlInput, _controlInput.name, _startCustomData);
            }
            // Removing first keeps a single subscription if the step is begun again, so one click
            // can't end it twice.
            _controlInput.OnInputClickEvent -= OnInputClick;
            _controlInput.OnInputClickEvent += OnInputClick;
            return false;
        }

        internal override void End()
        {
            // End may come without a click. Removing a handler that is not subscribed does
            // nothing.
            _controlInput.OnInputClickEvent -= OnInputClick;
        }

        private void OnInputClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Unsubscribe before the callback, so that a second click, or one raised from onInput,
            // can't end the step again.
            _controlInput.OnInputClickEvent -= OnInputClick;
            if (_onInput != null)
            {
                // Passes the stored input, not the sender it was given.
                _onInput(_controlInput, _controlInput.name, _inputCustomData);
            }
            _timeline.StepEnded(this);
        }
    }
}
