// Stand-in for the Unity engine's UI ColorBlock: the tints of a Selectable's states.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }
    }
}
