using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Slides the view up or down: away, it sits offset units from its place (negative is down).
    /// </summary>
    public class ScreenTransitionVertical : ScreenTransition
    {
        private readonly float _offset;

        public ScreenTransitionVertical(float offset)
        {
            _offset = offset;
        }

        internal override void Apply(GameObject view, Vector3 basePosition, float shown)
        {
            view.transform.localPosition = new Vector3(basePosition.x, basePosition.y + _offset * (1f - shown), basePosition.z);
        }
    }
}
