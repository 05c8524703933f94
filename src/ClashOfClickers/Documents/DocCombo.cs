using System;
using UnityEngine;

namespace ClashOfClickers.Documents
{
    /// <summary>
    /// Base of the combo documents: a combo is a list of levels, each with its steps.
    /// </summary>
    [Serializable]
    public class DocCombo
    {
        [Serializable]
        public class Combo
        {
            /// <summary>
            /// Seconds allowed for each step of the level, and the taps each step needs.
            /// </summary>
            [SerializeField]
            private float _stepTime;
            [SerializeField]
            private int[] _stepTaps;

            public float StepTime
            {
                get { return _stepTime; }
                set { _stepTime = value; }
            }
            public int[] StepTaps
            {
                get { return _stepTaps; }
                set { _stepTaps = value; }
            }
        }
    }
}
