// Stand-in for the Unity engine's WWW download. There is no network here: each request is done at
// once and brings back an empty text.
namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
            text = "";
        }

        public string text { get; private set; }
    }
}
