// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; the styles and colours
// only hold their values.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color backgroundColor { get; set; } = Color.white;

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }

        public Texture2D background { get; set; }
    }

    public class GUIContent
    {
        public static GUIContent none { get; } = new GUIContent();
    }

    /// <summary>
    /// Only two of Unity's nine text anchors are declared here, each with Unity's value.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1
    }
}
