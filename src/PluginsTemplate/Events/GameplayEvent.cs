/*
 * Wraps one delegate event. Register and UnRegister add and remove handlers, and Broadcast invokes
 * them all, then resets the message and returns it to GameplayMessagesPool.
 */
using UnityEngine;

namespace PluginsTemplate.Events
{
    public class GameplayEvent
    {
        private event EventHandlerSignature _event;

        public GameplayEvent ()
        {

        }

        /// <summary>
        /// A handler registered twice appears twice in the invocation list and is counted twice.
        /// </summary>
        public int NumberSubscriptions {
            get { return _event == null ? 0 : _event.GetInvocationList ().Length; }
        }

        public void Register (EventHandlerSignature function)
        {
            _event += function;
        }

        public void UnRegister (EventHandlerSignature function)
        {
            _event -= function;
        }

        public void UnRegisterAll ()
        {
            _event = null;
        }

        /// <summary>
        /// The message is cleared after the handlers return, so handlers must copy any values they
        /// want to keep. With no handlers the message is left untouched and not pushed.
        /// </summary>
        public void Broadcast (MonoBehaviour sender, GameplayMessage message)
        {
            if (_event != null) {
                _event (sender, message);
                if (message != null) {
                    message.Reset ();
                    GameplayMessagesPool.Push (message);
                }
            }
        }
    }
}
