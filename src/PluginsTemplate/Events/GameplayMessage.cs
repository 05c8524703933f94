/*
 * Carries typed values grouped by a string id for event broadcasts. The outer map goes from id to
 * an InnerMessage, which maps a Type to one value, so each id holds at most one value per type.
 * Remove drops an id once its last value is gone, and Get returns default(T) for anything absent.
 * Reset empties everything so pooled messages can be reused.
 */
using System;
using System.Collections.Generic;

namespace PluginsTemplate.Events
{
    public class GameplayMessage
    {
        private class InnerMessage
        {
            /// <summary>
            /// There is one slot per type. Storing a second value of the same type under the same
            /// id needs the indexer, because Add keeps the first.
            /// </summary>
            private Dictionary<Type, System.Object> _variables = new Dictionary<Type, System.Object> ();

            public InnerMessage ()
            {

            }

            public bool IsEmpty {
                get {
                    return _variables.Count == 0;
                }
            }

            public InnerMessage Add<T> (T t)
            {
                // The key is typeof(T), the same type Remove, Contains and Get use. An object
                // holding a string is therefore stored under object. A null t is stored as null.
                if (!_variables.ContainsKey (typeof(T))) {
                    _variables.Add (typeof(T), t);
                }

                return this;
            }

            public InnerMessage Remove<T> ()
            {
                if (_variables.ContainsKey (typeof(T))) {
                    _variables.Remove (typeof(T));
                }

                return this;
            }

            public bool Contains<T> ()
            {
                return _variables.ContainsKey (typeof(T));
            }

            /// <summary>
            /// Unlike Add, the setter overwrites an existing entry; the getter returns null when
            /// the type is absent.
            /// </summary>
            public System.Object this [Type t] {
                get { return _variables.ContainsKey (t) ? _variables [t] : null; }
                set {
                    if (_variables.ContainsKey (t)) {
                        _variables [t] = value;
                    } else {
                        _variables.Add (t, value);
                    }
                }
            }

            public void Reset ()
            {
                _variables.Clear ();
            }
        }

        private Dictionary<string, InnerMessage> _innerMessages = new Dictionary<string, InnerMessage> ();

        public GameplayMessage ()
        {

        }

        /// <summary>
        /// Example: Add(5, "hp") then Add(7, "hp") leaves 5 stored, because InnerMessage.Add skips
        /// a type that is already present.
        /// </summary>
        public void Add<T> (T t, string id = "")
        {
            if (!_innerMessages.ContainsKey (id)) {
                _innerMessages.Add (id, new InnerMessage ().Add<T> (t));
            } else {
                _innerMessages [id].Add<T> (t);
            }
        }

        public void Remove<T> (string id = "")
        {
            if (_innerMessages.ContainsKey (id)) {
                _innerMessages [id].Remove<T> ();

                // An id whose last value was removed is dropped, so the outer map only holds ids
                // that still carry values.
                if (_innerMessages [id].IsEmpty) {
                    _innerMessages.Remove (id);
                }
            }
        }

        public bool Contains<T> (string id = "")
        {
            return _innerMessages.ContainsKey (id) && _innerMessages [id].Contains<T> ();
        }

        public T Get<T> (string id = "")
        {
            // Checks the id, then the type, before casting. After Add(3, "hp"), Get<int>("hp")
            // gives 3, while Get<int>() with the default id gives 0 if nothing was added under
            // that id.
            return (_innerMessages.ContainsKey (id) ? (_innerMessages [id].Contains<T> () ? (T)_innerMessages [id] [typeof(T)] : default(T)) : default(T));
        }

        public void Reset ()
        {
            foreach (KeyValuePair<string, InnerMessage> pair in _innerMessages) {
                pair.Value.Reset ();
            }

            _innerMessages.Clear ();
        }
    }
}
