/*
 * Spawns pooled UI notification objects through the base SpawnManager and caps how many of each
 * configured type may be active at once. Init must run before any spawn, because it creates the
 * per-type counter dictionary that SpawnNotification and ReleaseNotification read.
 * SpawnNotification increments a type's counter when it hands the object to its
 * NotificationElement along with this manager. ReleaseNotification decrements that counter as it
 * returns the object to the pool. ReleaseAll returns nothing itself; it only raises
 * OnReleaseAllNotifications.
 */
using UnityEngine;
using System.Collections.Generic;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;


namespace ClashOfClickers.Managers
{
    public class NotificationSpawnManager : SpawnManager
    {
        // Events
        public delegate void ReleaseAllNotificationsEventHandler();
        /// <summary>
        /// Raised only through NotifyReleaseAllNotifications, which ReleaseAll calls.
        /// </summary>
        public event ReleaseAllNotificationsEventHandler OnReleaseAllNotifications;

        // Tipos instanciables por este manager
        public PoolObjType[] notificationsTypes;

        /// <summary>
        /// Holds the active count per type. Only types listed in notificationsTypes get an entry,
        /// so any other type is never counted or capped.
        /// </summary>
        public Dictionary<PoolObjType, int> concurrentNotifications;

        //----------------------------------
        // Init
        //----------------------------------
        // Funcion llamada luego de realizar el referenciado a los poolTypes
        public override void Init()
        {
            // Instanciar los diccionarios
            concurrentNotifications = new Dictionary<PoolObjType, int>();

            for (int i = 0; i < notificationsTypes.Length; i++)
            {
                // Dictionary.Add throws if notificationsTypes lists the same type twice. Calling
                // Init again replaces the dictionary, so every count restarts at zero.
                concurrentNotifications.Add(notificationsTypes[i], 0);
            }
        }

        //----------------------------------
        // Spawn - release methods
        //----------------------------------
        private void NotifyReleaseAllNotifications()
        {
            // Invoking an event with no subscribers would throw a NullReferenceException.
            if (OnReleaseAllNotifications != null)
            {
                OnReleaseAllNotifications();
            }
        }

        #region implemented abstract members of SpawnManager

        public override void AddListeners()
        {
        }

        public override void RemoveListeners()
        {
        }

        public void SpawnNotification(PoolObjType type, Transform UIParent, Vector3 spawnPos, string notificationText = "",
            Sprite notificationSprite = null, int collRarity = -1)
        {
            PoolObj poolType = base.Spawn(type, spawnPos, Quaternion.identity);
            NotificationElement ne = poolType.Obj.GetComponent<NotificationElement>();

            // The cap applies only to tracked types whose element sets a positive maximum. A
            // maximum of zero or less means unlimited.
            if (concurrentNotifications.ContainsKey(type) && ne.maxNumberOfConcurrentNotifications > 0)
            {
                // With a maximum of 3 and a count of 2, the count becomes 3 and the element is
                // built. On the next call, 3 > 3 is false, so that object is released at once.
                if (ne.maxNumberOfConcurrentNotifications > concurrentNotifications[type])
                {
                    concurrentNotifications[type]++;
                    ne.ConstructElementWithParameters(this, poolType, UIParent, spawnPos, notificationText, notificationSprite, collRarity);
                }
                else
                {
                    // Spawn already took this object from the pool and activated it, so it must go
                    // back. Its count was never incremented, which is why the counting release is
                    // not used.
                    ReleaseNotificationBeforeExist(poolType);
                }
            }
            else
            {
                ne.ConstructElementWithParameters(this, poolType, UIParent, spawnPos, notificationText, notificationSprite, collRarity);
            }
        }

        public void ReleaseNotification(PoolObj obj)
        {
            if (concurrentNotifications.ContainsKey(obj.Type))
            {
                concurrentNotifications[obj.Type]--;
            }

            base.Release(obj.Type, obj.Obj.transform);
        }

        public void ReleaseNotificationBeforeExist(PoolObj obj)
        {
            // Returns the object without changing any counter, for objects that were never
            // counted.
            base.Release(obj.Type, obj.Obj.transform);
        }

        public override void ReleaseAll()
        {
            NotifyReleaseAllNotifications();
        }

        #endregion
    }
}
