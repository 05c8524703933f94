// Stand-in for the Unity engine's UI Selectable: interactable state, colour tints and selection.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private ColorBlock _colors = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f)
        };

        public bool interactable { get; set; } = true;

        public ColorBlock colors
        {
            get { return _colors; }
            set { _colors = value; }
        }

        /// <summary>
        /// As in Unity, a CanvasGroup above with interactable off (up to one that ignores its parents) disables it.
        /// </summary>
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }

            return true;
        }

        public void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
