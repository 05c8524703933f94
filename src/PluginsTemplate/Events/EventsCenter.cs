/*
 * Maps event names to GameplayEvent instances, which Register creates lazily. UnRegister,
 * UnRegisterAll and Broadcast do nothing for a name that was never registered. Entries are never
 * removed, so UnRegisterAll leaves the name in place with no handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using TaldeNor.DesignPatterns;

namespace PluginsTemplate.Events
{
    public class EventsCenter
    {
        protected Dictionary<string, GameplayEvent> _eventMessages = new Dictionary<string, GameplayEvent> ();

        public EventsCenter ()
        {

        }

        public void Register (string _event, EventHandlerSignature function)
        {
            if (!_eventMessages.ContainsKey (_event)) {
                _eventMessages.Add (_event, new GameplayEvent ());
            }

            _eventMessages [_event].Register (function);
        }

        public void UnRegister (string _event, EventHandlerSignature function)
        {
            if (_eventMessages.ContainsKey (_event)) {
                _eventMessages [_event].UnRegister (function);
            }
        }

        public void UnRegisterAll (string _event)
        {
            if (_eventMessages.ContainsKey (_event)) {
                _eventMessages [_event].UnRegisterAll ();
            }
        }

        /// <summary>
        /// When the name is unknown, the message is not reset or pushed back to
        /// GameplayMessagesPool, so a pulled message stays out of the pool.
        /// </summary>
        public void Broadcast (string _event, MonoBehaviour sender, GameplayMessage message = null)
        {
            if (_eventMessages.ContainsKey (_event)) {
                _eventMessages [_event].Broadcast (sender, message);
            }
        }
    }
}
