using UnityEngine.EventSystems;

namespace TaldeNor.UI
{
    public delegate void ControlInputEventHandler(IControlInput controlInput, PointerEventData eventData);

    /// <summary>
    /// What the handlers of a control input's events see of it.
    /// </summary>
    public interface IControlInput
    {
        /// <summary>
        /// Any value the owner attaches to tell its inputs apart in a shared handler.
        /// </summary>
        object Tag { get; }
    }
}
