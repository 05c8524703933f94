// Stand-in for the Unity engine's Gyroscope: the device's attitude, level unless the player sets it.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }

        public Quaternion attitude { get; set; } = Quaternion.identity;
    }
}
