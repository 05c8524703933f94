using System.Collections.Generic;
using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// A tutorial as a list of steps run in order by the TutorialManager. A label names the place
    /// of the next step added, so go-to steps can jump forward or back to it; a label defined
    /// after the last step ends the tutorial. Steps that end at once run on in the same call;
    /// the timeline stops at a waiting step until it ends.
    /// </summary>
    public class TutorialTimeline
    {
        private readonly string _name;
        private readonly List<TutorialStep> _steps = new List<TutorialStep>();
        private readonly Dictionary<string, int> _labels = new Dictionary<string, int>();
        private TutorialManager _manager;
        private int _current = -1;
        private int _jump = -1;
        private bool _beginning;
        private bool _endedWhileBeginning;

        public TutorialTimeline(string name)
        {
            _name = name;
        }

        public void AddTutorialStep(TutorialStep step)
        {
            _steps.Add(step);
        }

        public void DefineLabel(string label)
        {
            _labels[label] = _steps.Count;
        }

        internal void Start(TutorialManager manager)
        {
            if (_current >= 0 && _current < _steps.Count)
            {
                _steps[_current].End();
            }
            _manager = manager;
            _current = 0;
            _jump = -1;
            Run();
        }

        internal void JumpTo(string label)
        {
            if (!_labels.TryGetValue(label, out _jump))
            {
                Debug.LogError("Tutorial " + _name + ": no label " + label + ", the tutorial ends");
                _jump = _steps.Count;
            }
        }

        internal void Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (_current >= 0 && _current < _steps.Count && _steps[_current].Tick(deltaTime, unscaledDeltaTime))
            {
                StepEnded(_steps[_current]);
            }
        }

        internal void Next()
        {
            if (_current >= 0 && _current < _steps.Count && _steps[_current].Next())
            {
                StepEnded(_steps[_current]);
            }
        }

        internal void StepEnded(TutorialStep step)
        {
            if (_current < 0 || _current >= _steps.Count || _steps[_current] != step)
            {
                return;
            }
            if (_beginning)
            {
                // Ended from inside its own start: the run loop goes on with it.
                _endedWhileBeginning = true;
                return;
            }
            step.End();
            GoToNextStep();
            Run();
        }

        private void Run()
        {
            while (_current < _steps.Count)
            {
                TutorialStep step = _steps[_current];
                _beginning = true;
                _endedWhileBeginning = false;
                bool ended = step.Begin(this);
                _beginning = false;
                if (!ended && !_endedWhileBeginning)
                {
                    return;
                }
                step.End();
                GoToNextStep();
            }
            _manager.Finish(this);
        }

        private void GoToNextStep()
        {
            _current = _jump >= 0 ? _jump : _current + 1;
            _jump = -1;
        }
    }
}
