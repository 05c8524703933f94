// Stand-in for the Unity engine's Application: the app's identity and settings as plain values.
// persistentDataPath is set by the player; Quit is only logged, as there is no app to close.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-persistent-data");

        public static string version { get; set; } = "1.0";

        public static string bundleIdentifier { get; set; } = "com.example.game";

        public static string productName { get; set; } = "Game";

        public static int targetFrameRate { get; set; } = -1;

        // There is no network here.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        public static void Quit()
        {
            Debug.Log("Application: Quit");
        }
    }
}
