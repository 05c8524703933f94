// Stand-in for the Unity engine's KeyCode: the keys the code reads, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        F = 102,
        S = 115
    }
}
