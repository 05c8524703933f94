// Stand-in for the Unity engine's UI ScrollRect: a drag moves its content by the pointer's delta.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _dragging;

        public RectTransform content { get; set; }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = isActiveAndEnabled;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_dragging && content != null)
            {
                content.anchoredPosition += eventData.delta;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }
}
