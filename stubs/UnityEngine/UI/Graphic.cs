// Stand-in for the Unity engine's UI Graphic: the base of the UI visuals, holding its colour and raycast flag.
// Not abstract here, so that a field declared as Graphic can be given a blank one; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}
