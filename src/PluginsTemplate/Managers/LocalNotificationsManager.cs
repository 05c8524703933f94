/*
 * Schedules reminder notifications through the Bridge when the app is paused and clears them when
 * it resumes. Awake subscribes to the loading-complete event, and OnApplicationPause acts only
 * after that event has fired, so pauses during loading are ignored. Scheduling covers the
 * offline-time cap, each gacha still on cooldown, and the longest hero revive time. Every
 * notification goes through ScheduleLocalNotification, which drops it when the user has
 * notifications off.
 */
using System;
using System.Collections.Generic;
using ClashOfClickers;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;
using AlleTro;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    public class LocalNotificationsManager : Singleton<LocalNotificationsManager>
    {
        private bool _allLoaded = false;

        protected override void Awake()
        {
            // Removing before adding keeps this instance subscribed once if Awake runs again.
            Loading.OnAllLoaded -= OnAllLoadedHandler;
            Loading.OnAllLoaded += OnAllLoadedHandler;
        }

        // Use this for initialization
        void Start()
        {
            // Asks for permission, then clears anything scheduled by an earlier session and resets
            // the badge.
            Bridge.RequestNotificationPermissions();
            CancelAllScheduledLocalNotifications();
        }

        void OnApplicationPause(bool paused)
        {
            if (_allLoaded)
            {
                if (paused)
                {
                    if(Singleton<UserManager>.Instance.NotificationOn)
                        ScheduleAllLocalNotifications();
                }
                else
                    CancelAllScheduledLocalNotifications();
            }
        }

        public void ScheduleAllLocalNotifications()
        {
            DateTime now = DateTime.Now;

            // Offline:

            DateTime offlineDate = now.AddMinutes((float)EconomyManager.GlobalParameters.MaxMinutesOffline *
                                                  (1f + Singleton<BehaviourModifiersManager>.Instance.ResOfflineTimeModifierValue));
            // The delay is the offline cap scaled by one plus the modifier. For example, a
            // 120-minute cap and a modifier of 0.5 give 180 minutes, so 10800 seconds; the cast
            // drops any fraction of a second.
            ScheduleLocalNotification((int)(offlineDate - now).TotalSeconds,
                Singleton<TextsInGameData>.Instance.LOCAL_NOTIFICATION_OFFLINE);

            // Gachas:

            for (int i = 0; i < Singleton<EconomyManager>.Instance.GetGachasCount(); ++i)
            {
                // Only gachas that use a cooldown and are not yet available get a notification,
                // timed to their next available date.
                if (Singleton<GachaManager>.Instance.HasCooldown(i) && !Singleton<GachaManager>.Instance.IsGachaAvailable(i))
                {
                    DateTime gachaDate = Singleton<GachaManager>.Instance.GetGachaNextAvailableDate(i);
                    ScheduleLocalNotification((int)gachaDate.Subtract(now).TotalSeconds,
                        Singleton<TextsInGameData>.Instance.LocalNotificationForGachaWithIndex(i));
                }
            }
            
            // Heroes Revive:

            if (Singleton<UserManager>.Instance.GetAllyHeroDataCount() > 0)
            {
                // One notification covers every allied hero, timed to the longest remaining
                // revive. For example, 30.2 and 95.4 seconds left give a delay of 96 after
                // rounding up; if all are 0, nothing is scheduled.
                float maxSecondsToRevive = 0;

                Dictionary<int, HeroData>.Enumerator iter = Singleton<UserManager>.Instance.GetAllyHeroDataEnumerator();
                while (iter.MoveNext())
                {
                    maxSecondsToRevive = Mathf.Max(maxSecondsToRevive,
                        (float)Singleton<HeroesManager>.Instance.GetHeroSecondsLeftToRevive(iter.Current.Value));
                }

                if (maxSecondsToRevive > 0)
                {
                    ScheduleLocalNotification(Mathf.CeilToInt(maxSecondsToRevive),
                        Singleton<TextsInGameData>.Instance.LOCAL_NOTIFICATION_LIFE);
                }
            }
        }

        /// <summary>
        /// Cancelling first stops earlier notifications from staying alongside the newly scheduled
        /// set.
        /// </summary>
        public void ResetAllLocalNotifications()
        {
            CancelAllScheduledLocalNotifications();
            ScheduleAllLocalNotifications();
        }

        /// <summary>
        /// notificationTime is a delay in seconds from now, as computed by the callers; the other
        /// Bridge arguments are fixed.
        /// </summary>
        public void ScheduleLocalNotification(int notificationTime, string notificationText)
        {
            if (Singleton<UserManager>.Instance.NotificationOn)
                Bridge.ScheduleNotification(
                    notificationTime,
                    notificationText,
                    true,
                    1,
                    Application.productName
                );
        }

        public void CancelAllScheduledLocalNotifications()
        {
            Bridge.CancelAllLocalNotifications();
            // The badge is reset to 0 together with cancelling.
            Bridge.ApplicationIconBadgeNumber(0);
        }

        /// <summary>
        /// Once set, nothing in this class clears the flag again.
        /// </summary>
        private void OnAllLoadedHandler(Loading sender, EventArgs e)
        {
            _allLoaded = true;
        }
    }

}
