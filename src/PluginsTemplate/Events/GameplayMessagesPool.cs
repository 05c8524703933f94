/*
 * Keeps a static pool of GameplayMessage objects: _messages records every message the pool
 * created, and _avaliableMessages queues those ready to hand out. Pull takes from the queue or
 * creates new tracked messages, and Push accepts only tracked ones. GameplayEvent.Broadcast pushes
 * messages back after resetting them. Init fills the queue to _initialSize; without it, Pull
 * creates messages on demand.
 */
using System;
using System.Collections.Generic;

namespace PluginsTemplate.Events
{
    public class GameplayMessagesPool
    {
        private static Queue<GameplayMessage> _avaliableMessages = new Queue<GameplayMessage> ();

        private static HashSet<GameplayMessage> _messages = new HashSet<GameplayMessage> ();

        private static int _initialSize = 100;

        public GameplayMessagesPool ()
        {

        }

        public static int AvaliableMessages {
            get { return _avaliableMessages.Count; }
        }

        public static int TotalMessages {
            get { return _messages.Count; }
        }

        public static void Init ()
        {
            ResizeMessages (_initialSize);
        }

        /// <summary>
        /// forceInstantiate skips the queue entirely. Otherwise an empty queue yields a new message
        /// only when instantiateIfNone is true, and null when it is false.
        /// </summary>
        public static GameplayMessage Pull (bool instantiateIfNone = true, bool forceInstantiate = false)
        {
            if (forceInstantiate) {
                GameplayMessage m = new GameplayMessage ();
                _messages.Add (m);
                return m;
            }

            if (_avaliableMessages.Count == 0 && instantiateIfNone) {
                GameplayMessage m = new GameplayMessage ();
                _messages.Add (m);
                return m;
            }

            if (_avaliableMessages.Count > 0) {
                return _avaliableMessages.Dequeue ();
            }

            return null;
        }

        /// <summary>
        /// Returns false and queues nothing for a message the pool did not create.
        /// </summary>
        public static bool Push (GameplayMessage m)
        {
            if (_messages.Contains (m)) {
                _avaliableMessages.Enqueue (m);
                return true;
            }

            return false;
        }

        public static void SetSize (int size)
        {
            ResizeMessages (size);
        }

        /// <summary>
        /// Only the queue is sized; messages currently pulled out are not counted. Example: with
        /// 100 queued, size 120 adds 20 new tracked messages, and size 80 dequeues 20 and stops
        /// tracking them.
        /// </summary>
        private static void ResizeMessages (int size)
        {
            GameplayMessage m = null;

            if (size > _avaliableMessages.Count) {
                for (int i = _avaliableMessages.Count; i < size; i++) {
                    m = new GameplayMessage ();
                    _avaliableMessages.Enqueue (m);
                    _messages.Add (m);
                }
            } else if (size < _avaliableMessages.Count) {
                for (int i = _avaliableMessages.Count; i > size; i--) {
                    m = _avaliableMessages.Dequeue ();
                    _messages.Remove (m);
                }
            }
        }
    }
}
