// Stand-in for the Unity engine's EventSystem. There is no geometry: a tap or a drag names the object the pointer
// lands on, and the pointer events go to it and its parents in the order Unity's touch input sends them. Each event
// goes to the first object up the parent chain with an active and enabled handler of its kind (as
// ExecuteEvents.ExecuteHierarchy does); enter and exit go to every object of the chain the pointer enters or leaves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        [NonSerialized]
        private GameObject _pointerTarget;

        [NonSerialized]
        private GameObject _selected;

        /// <summary>
        /// The enabled EventSystem; one is made on first use when the scenes hold none.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }

                return _current;
            }
        }

        private void OnEnable()
        {
            _current = this;
        }

        private void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }
        }

        /// <summary>
        /// There is one pointer, so any id asks about it: it is over a UI object when the object of its last tap or
        /// drag end is active and it, or a parent, has a Graphic or an event handler for the UI raycast to hit.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return _pointerTarget != null && _pointerTarget.activeInHierarchy
                && Chain(_pointerTarget).Any(g => g.GetComponent<UI.Graphic>() != null || Receivers<IEventSystemHandler>(g).Count > 0);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            _selected = selected;
        }

        /// <summary>
        /// A tap on target: enter, down, up, click (when it lands on the object that took the press), then exit.
        /// </summary>
        public void Tap(GameObject target)
        {
            PointerEventData data = Press(target);
            Release(data, target);
        }

        /// <summary>
        /// A press on from and a drag begun there: the drag events go to from's drag handler. Drop ends it.
        /// </summary>
        public PointerEventData BeginDrag(GameObject from)
        {
            PointerEventData data = Press(from);
            if (data.pointerDrag != null)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    Send<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }

                data.dragging = true;
                Send<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                Send<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
            }

            return data;
        }

        /// <summary>
        /// The drag moves over to and is released there: the drop goes to to's drop handler.
        /// </summary>
        public void Drop(PointerEventData data, GameObject to)
        {
            MoveTo(data, to);
            if (data.dragging)
            {
                Send<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
            }

            Release(data, to);
        }

        public PointerEventData Press(GameObject target)
        {
            PointerEventData data = new PointerEventData(this);
            data.eligibleForClick = true;
            data.clickCount = 1;
            MoveTo(data, target);
            data.pointerPress = Send<IPointerDownHandler>(Handler<IPointerDownHandler>(target), data, (h, d) => h.OnPointerDown(d))
                ?? Handler<IPointerClickHandler>(target);
            data.pointerDrag = Handler<IDragHandler>(target);
            return data;
        }

        public void Release(PointerEventData data, GameObject target)
        {
            Send<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
            if (data.pointerPress != null && data.pointerPress == Handler<IPointerClickHandler>(target) && data.eligibleForClick)
            {
                Send<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
            }
            else if (data.pointerDrag != null && data.dragging)
            {
                Send<IDropHandler>(Handler<IDropHandler>(target), data, (h, d) => h.OnDrop(d));
            }

            if (data.pointerDrag != null && data.dragging)
            {
                Send<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
            }

            data.pointerPress = null;
            data.pointerDrag = null;
            data.dragging = false;
            MoveTo(data, null);
        }

        /// <summary>
        /// Moves the pointer onto target (null: off every object): exit to the objects it leaves, innermost first, up
        /// to the parent shared with target, then enter to the ones it enters, innermost first too.
        /// </summary>
        private void MoveTo(PointerEventData data, GameObject target)
        {
            List<GameObject> left = Chain(data.pointerEnter);
            List<GameObject> entered = Chain(target);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            data.pointerEnter = target;
            if (target != null)
            {
                _pointerTarget = target;
            }

            foreach (GameObject go in left.Except(entered))
            {
                Send<IPointerExitHandler>(go, data, (h, d) => h.OnPointerExit(d));
            }

            foreach (GameObject go in entered.Except(left))
            {
                Send<IPointerEnterHandler>(go, data, (h, d) => h.OnPointerEnter(d));
            }
        }

        private static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }

            return chain;
        }

        /// <summary>
        /// The handlers of go that take events: go active, each handler active and enabled when it is a Behaviour,
        /// and no CanvasGroup above blocking raycasts.
        /// </summary>
        private static List<T> Receivers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy || Chain(go).Any(g => g.GetComponent<CanvasGroup>() is CanvasGroup c && c.enabled && !c.blocksRaycasts))
            {
                return new List<T>();
            }

            return go.GetComponents<Component>().OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
        }

        private static GameObject Handler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            return Chain(go).FirstOrDefault(g => Receivers<T>(g).Count > 0);
        }

        /// <summary>
        /// Sends the event to go's handlers; an exception out of one is logged and the others still run.
        /// Returns go, or null when go is null.
        /// </summary>
        private static GameObject Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            foreach (T handler in Receivers<T>(go))
            {
                try
                {
                    call(handler, data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return go;
        }
    }
}
