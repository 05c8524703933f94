using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// How a screen's view moves while it is shown or closed. The ScreenManager drives it from 0
    /// (away) to 1 (in place) when showing and back to 0 when closing.
    /// </summary>
    public abstract class ScreenTransition
    {
        /// <summary>
        /// Puts the view at the given amount of presence; basePosition is its place when shown.
        /// </summary>
        internal abstract void Apply(GameObject view, Vector3 basePosition, float shown);
    }
}
