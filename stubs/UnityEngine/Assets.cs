// Stand-in for the Unity engine's asset types (Texture2D, Sprite, TextAsset; Texture and Material
// are in Rendering.cs). There is no art here: a blank asset is a new instance.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D();
    }

    public class Sprite : Object
    {
        private Texture2D _texture;

        // A blank sprite stands on a blank texture.
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D();
                }
                return _texture;
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset()
        {
            text = "";
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
