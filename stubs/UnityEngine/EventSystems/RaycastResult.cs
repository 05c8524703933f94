// Stand-in for the Unity engine's RaycastResult: the object a pointer is on (there is no geometry).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
