namespace TaldeNor.UI
{
    /// <summary>
    /// Goes on from the step that follows the label.
    /// </summary>
    public class TutorialStepGoToLabel : TutorialStep
    {
        private readonly string _label;

        public TutorialStepGoToLabel(string label)
        {
            _label = label;
        }

        internal override bool Begin(TutorialTimeline timeline)
        {
            timeline.JumpTo(_label);
            return true;
        }
    }
}
