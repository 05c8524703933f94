/*
 * Delegate for gameplay event handlers, receiving the sending behaviour and its message.
 */
using UnityEngine;

namespace PluginsTemplate.Events
{
    public delegate void EventHandlerSignature(MonoBehaviour sender, GameplayMessage message);
}
