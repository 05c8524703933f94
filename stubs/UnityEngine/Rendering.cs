// Stand-in for the Unity engine's rendering (Camera, Renderer, SpriteRenderer, MeshRenderer, Material,
// Texture, RenderTexture, Graphics): nothing is drawn; each holds its values, and the camera maps screen
// points to the world one to one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        // A ray from the screen point straight into the scene.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, pos.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }

        public void Release()
        {
        }
    }

    public static class Graphics
    {
        // Nothing is drawn: the destination keeps no pixels.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties;
        internal Renderer owner;

        internal Material(Material source)
        {
            _properties = new Dictionary<string, object>(source._properties);
            mainTexture = source.mainTexture;
            name = source.name;
        }

        internal Material()
        {
            _properties = new Dictionary<string, object>();
        }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value)
        {
            _properties[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _properties[name] = value;
        }
    }

    public class Renderer : Component
    {
        // The scene gives every renderer a material: here a blank one.
        public Material sharedMaterial { get; set; } = new Material();

        // The first read gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (sharedMaterial.owner != this)
                {
                    sharedMaterial = new Material(sharedMaterial) { owner = this };
                }
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; } = new Sprite();

        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }
}
