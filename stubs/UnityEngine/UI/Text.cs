// Stand-in for the Unity engine's UI Text: holds the string it would show.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }
}
