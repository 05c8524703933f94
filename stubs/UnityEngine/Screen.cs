// Stand-in for the Unity engine's Screen: the size in pixels of a portrait phone screen, which the
// player may change.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }
}
