using UnityEngine;

/// <summary>
/// What a touch hit in the world: the object, the screen position, the kind of gesture and the
/// finger that made it.
/// </summary>
public class InputRaycastData
{
    public enum InputType
    {
        Tap,
        TapAndHold,
        Swipe
    }

    public InputRaycastData(GameObject obj, Vector3 position, InputType type, int fingerId)
    {
        Object = obj;
        Position = position;
        Type = type;
        FingerId = fingerId;
    }

    public GameObject Object { get; private set; }

    public Vector3 Position { get; private set; }

    public InputType Type { get; private set; }

    public int FingerId { get; private set; }
}
