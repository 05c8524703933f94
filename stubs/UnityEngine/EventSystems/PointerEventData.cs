// Stand-in for the Unity engine's PointerEventData: the pointer state the EventSystem hands to each handler.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        /// <summary>
        /// The EventSystem argument is ignored in this stub; Unity's base event data stores it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public int pointerId { get; set; }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public int clickCount { get; set; }

        public bool eligibleForClick { get; set; }

        public bool dragging { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }
    }
}
