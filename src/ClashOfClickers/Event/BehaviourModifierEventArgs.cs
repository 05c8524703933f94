using System;

namespace ClashOfClickers.Event
{
    /// <summary>
    /// A behaviour modifier change: the amount just applied and the modifier's value after it.
    /// </summary>
    public class BehaviourModifierEventArgs<T> : EventArgs
    {
        public T DeltaValues
        {
            get; set;
        }

        public T FinalValues
        {
            get; set;
        }

        public BehaviourModifierEventArgs( T deltaValues, T finalValues )
        {
            DeltaValues = deltaValues;
            FinalValues = finalValues;
        }
    }
}
