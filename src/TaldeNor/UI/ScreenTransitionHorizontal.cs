using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Slides the view sideways: away, it sits offset units from its place (negative is left).
    /// </summary>
    public class ScreenTransitionHorizontal : ScreenTransition
    {
        private readonly float _offset;

        public ScreenTransitionHorizontal(float offset)
        {
            _offset = offset;
        }

        internal override void Apply(GameObject view, Vector3 basePosition, float shown)
        {
            view.transform.localPosition = new Vector3(basePosition.x + _offset * (1f - shown), basePosition.y, basePosition.z);
        }
    }
}
