using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Fades the view through the CanvasGroup on it; a view without one changes at once.
    /// </summary>
    public class ScreenTransitionAlpha : ScreenTransition
    {
        internal override void Apply(GameObject view, Vector3 basePosition, float shown)
        {
            CanvasGroup canvasGroup = view.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = shown;
            }
        }
    }
}
