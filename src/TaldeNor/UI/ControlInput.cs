using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TaldeNor.UI
{
    /// <summary>
    /// Turns the pointer events the EventSystem sends to its GameObject into the OnInput*Event
    /// events. A press held past TapAndHoldSeconds of unscaled time raises OnInputTapAndHoldEvent,
    /// and then the click that ends it is not raised. While Enabled is false nothing is raised.
    /// Drags also go on to the ScrollRect when one is set, so a list still scrolls when the drag
    /// starts on one of its buttons.
    /// </summary>
    public class ControlInput : MonoBehaviour, IControlInput, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler,
                                IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        private const float TapAndHoldSeconds = 0.5f;

        public event ControlInputEventHandler OnInputDownEvent;
        public event ControlInputEventHandler OnInputUpEvent;
        public event ControlInputEventHandler OnInputClickEvent;
        public event ControlInputEventHandler OnInputExitEvent;
        public event ControlInputEventHandler OnInputTapAndHoldEvent;
        public event ControlInputEventHandler OnBeginDragEvent;
        public event ControlInputEventHandler OnEndDragEvent;
        public event ControlInputEventHandler OnDropEvent;

        private PointerEventData _pressData;
        private float _pressTime;
        private bool _holdRaised;

        public bool Enabled { get; set; } = true;

        public object Tag { get; set; }

        public GameObject GameObject { get { return gameObject; } }

        public ScrollRect ScrollRect { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            _pressData = eventData;
            _pressTime = 0f;
            _holdRaised = false;
            Raise(OnInputDownEvent, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _pressData = null;
            Raise(OnInputUpEvent, eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_holdRaised)
            {
                Raise(OnInputClickEvent, eventData);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _pressData = null;
            Raise(OnInputExitEvent, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // A drag is not a hold.
            _pressData = null;
            if (ScrollRect != null)
            {
                ScrollRect.OnBeginDrag(eventData);
            }
            Raise(OnBeginDragEvent, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (ScrollRect != null)
            {
                ScrollRect.OnDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (ScrollRect != null)
            {
                ScrollRect.OnEndDrag(eventData);
            }
            Raise(OnEndDragEvent, eventData);
        }

        public void OnDrop(PointerEventData eventData)
        {
            Raise(OnDropEvent, eventData);
        }

        private void Update()
        {
            if (_pressData != null && !_holdRaised)
            {
                _pressTime += Time.unscaledDeltaTime;
                if (_pressTime >= TapAndHoldSeconds)
                {
                    _holdRaised = true;
                    Raise(OnInputTapAndHoldEvent, _pressData);
                }
            }
        }

        private void Raise(ControlInputEventHandler handler, PointerEventData eventData)
        {
            if (Enabled && handler != null)
            {
                handler(this, eventData);
            }
        }
    }
}
