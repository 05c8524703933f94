using System.Collections.Generic;
using PluginsTemplate.Events;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    /// <summary>
    /// Generic EventsManager for project.
    /// </summary>
    public class EventsManager : Manager<EventsManager>
    {
        /// <summary>
        /// Not read anywhere in this class; GameplayMessagesPool.Init is called without it.
        /// </summary>
        [SerializeField]
        private int _numberMessagesPool = 10;

        /// <summary>
        /// Holds at most one center per exact runtime type; AddEventCenter keeps this rule.
        /// </summary>
        private List<EventsCenter> _eventCenters = new List<EventsCenter>();

        public override void Init(){

            base.Init();

            GameplayMessagesPool.Init();
            // A repeated Init does not add a second DefaultEventsCenter, because AddEventCenter
            // skips types already registered.
            AddEventCenter<DefaultEventsCenter>();
        }

        /// <summary>
        /// Registers the an EventCenter if not already registered.
        /// </summary>
        public void AddEventCenter<T>() where T : EventsCenter, new()
        {
            for (int i = 0; i < _eventCenters.Count; ++i)
            {
                // Exact type match: a subclass of an already registered center counts as a
                // different type and is still added.
                if (_eventCenters[i].GetType() == typeof(T))
                    return;
            }

            _eventCenters.Add(new T());
        }

        /// <summary>
        /// Gets the event center of type T
        /// </summary>
        /// <returns>The event center.</returns>
        /// <typeparam name="T">EventCenter type</typeparam>
        public T GetEventCenter<T>() where T : EventsCenter
        {
            for (int i = 0; i < _eventCenters.Count; ++i)
            {
                // Same exact-type rule: asking for a base type does not return a derived center.
                // Returns null when no center of exactly T exists.
                if (_eventCenters[i].GetType() == typeof(T))
                    return (_eventCenters[i] as T);
            }

            return null;
        }
    }
}
