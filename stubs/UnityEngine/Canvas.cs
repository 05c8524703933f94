// Stand-in for the Unity engine's canvas types: Canvas, CanvasGroup and RectTransformUtility hold their values;
// nothing is drawn, and screen points are taken as points of the canvas plane (a screen-space canvas).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    /// <summary>
    /// A group whose interactable or blocksRaycasts is off stops the Selectables and the taps of the objects under it.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
