using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Base of a screen's view: the component of a screen scene that holds its widgets. The
    /// screen's controller finds it when the scene loads, and the ScreenManager shows and hides
    /// its GameObject.
    /// </summary>
    public class ScreenView : MonoBehaviour
    {
    }
}
