// Stand-in for the native device bridge (AlleTro.Bridge): there is no device, store, Game Center or
// ad network here. Billing is unavailable, so a purchase fails and nothing is owned, unless a test
// adds a product id to PaidProducts. Game Center signs in a local player when asked, and keeps
// and logs the reported scores (Scores) and unlocked achievements (Achievements). An ad that is
// fetched is available, and one that is shown plays and closes at once. Scheduled notifications
// are kept in Notifications and logged, as are cancels, links, mails, messages and analytics events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
    public static class Bridge
    {
        // Set only by tests: the products that the store treats as paid for.
        public static readonly List<string> PaidProducts = new List<string>();

        // The local notifications scheduled and not cancelled: seconds from scheduling, and text.
        public static readonly List<(int Seconds, string Text)> Notifications = new List<(int Seconds, string Text)>();

        // The local player's score on each leaderboard, and the achievements unlocked.
        public static readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
        public static readonly List<string> Achievements = new List<string>();

        private static readonly Dictionary<string, ProductTemplate> Products = new Dictionary<string, ProductTemplate>();

        public static event Action<string, bool> OnPackageInstalled;
        public static event Action<bool> OnBillingConnected;
        public static event Action<bool> OnRetrieveProductFinished;
        public static event Action<string, string, string, bool> OnTransactionComplete;
        public static event Action<bool, string, string> OnProductConsumed;
        public static event Action<bool> OnGameCenterAuth;
        public static event Action<bool, int> OnScoreLoaded;
        public static event Action<string, string> InterstitialAdDisplayListenerDelegate;
        public static event Action<string, string> VideoAdDisplayListenerDelegate;
        public static event Action<string, string> IncentivizedAdDisplayListenerDelegate;

        public static bool IsConnected
        {
            get { return false; }
        }

        public static bool IsStoreLoaded
        {
            get { return false; }
        }

        public static bool IsPlayerConnected
        {
            get { return false; }
        }

        // The native side would start forwarding the named event; here the events are raised
        // directly.
        public static void addEventListener(string eventName)
        {
        }

        public static void EnableImmersiveMode()
        {
        }

        public static void CheckIsPackageInstalled(string packageName)
        {
            OnPackageInstalled?.Invoke(packageName, false);
        }

        public static void openUrl(string url)
        {
            Debug.Log("Bridge: open url " + url);
        }

        public static void sendMail(string message, string address)
        {
            Debug.Log("Bridge: mail to " + address + ": " + message);
        }

        public static void showMessage(string title, string message)
        {
            Debug.Log("Bridge: message \"" + title + "\": " + message);
        }

        public static void logEventGoogleAnalytics(string category, string action, string label)
        {
            Debug.Log("Analytics: " + category + " | " + action + " | " + label);
        }

        // Billing.

        public static void addProduct(string productId)
        {
            Products[productId] = new ProductTemplate();
        }

        public static void setBase64(string publicKey)
        {
        }

        public static void SubscribeInAppPurchases()
        {
        }

        public static void loadStore()
        {
            OnBillingConnected?.Invoke(false);
        }

        public static void RetrieveProducDetails()
        {
            OnRetrieveProductFinished?.Invoke(false);
        }

        public static ProductTemplate GetProductById(string productId)
        {
            ProductTemplate product;
            return Products.TryGetValue(productId, out product) ? product : null;
        }

        // The store has no listing, so there is no localized price.
        public static string getProductLocalizedPrice(string productId)
        {
            return null;
        }

        public static bool IsProductPurchased(string productId)
        {
            return PaidProducts.Contains(productId);
        }

        public static void buyProduct(string productId)
        {
            if (IsProductPurchased(productId))
            {
                OnTransactionComplete?.Invoke("PURCHASED", productId, string.Empty, true);
            }
            else
            {
                OnTransactionComplete?.Invoke("FAILED", productId, "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE", false);
            }
        }

        public static void Consume(string productId)
        {
            if (PaidProducts.Remove(productId))
            {
                OnProductConsumed?.Invoke(true, productId, string.Empty);
            }
            else
            {
                OnProductConsumed?.Invoke(false, productId, "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED");
            }
        }

        // Game Center.

        public static void initGameCenterManager()
        {
            Debug.Log("Bridge: local player signed in");
            OnGameCenterAuth?.Invoke(true);
        }

        public static void loadCurrentPlayerScore(string leaderboardId)
        {
            int score;
            Scores.TryGetValue(leaderboardId, out score);
            OnScoreLoaded?.Invoke(true, score);
        }

        public static void showLeaderboard(string leaderboardId)
        {
            Debug.Log("Bridge: leaderboard " + leaderboardId);
        }

        public static void reportScore(int score, string leaderboardId)
        {
            Scores[leaderboardId] = score;
            Debug.Log("Bridge: score " + score + " for " + leaderboardId);
        }

        public static void UnlockAchievement(string achievementId)
        {
            if (!Achievements.Contains(achievementId)) Achievements.Add(achievementId);
            Debug.Log("Bridge: achievement " + achievementId + " unlocked");
        }

        // Local notifications.

        public static void RequestNotificationPermissions()
        {
        }

        public static void ScheduleNotification(int seconds, string text, bool sound, int badgeNumber, string title)
        {
            Notifications.Add((seconds, text));
            Debug.Log("Bridge: notification in " + seconds + " s: " + text);
        }

        public static void CancelAllLocalNotifications()
        {
            Notifications.Clear();
            Debug.Log("Bridge: notifications cancelled");
        }

        // There is no app icon here to show a badge on.
        public static void ApplicationIconBadgeNumber(int number)
        {
        }

        // Ads, through the Heyzap calls: a fetch makes the ad available, a show plays it to the end.

        public static void startHeyzapAds(string publisherId, string options)
        {
        }

        public static void setDisplayListenerHeyzapAds(string listenerName)
        {
        }

        public static void showMediationTestSuiteHeyzapAds()
        {
            Debug.Log("Bridge: ad mediation test suite");
        }

        public static void fetchHZInterstitialAd(string tag)
        {
            InterstitialAdDisplayListenerDelegate?.Invoke("available", tag);
        }

        public static void fetchHZVideoAd(string tag)
        {
            VideoAdDisplayListenerDelegate?.Invoke("available", tag);
        }

        public static void fetchHZIncentivizedAd(string tag)
        {
            IncentivizedAdDisplayListenerDelegate?.Invoke("available", tag);
        }

        public static void showHZInterstitialAd(string tag)
        {
            Play(InterstitialAdDisplayListenerDelegate, tag);
        }

        public static void showHZVideoAd(string tag)
        {
            Play(VideoAdDisplayListenerDelegate, tag);
        }

        public static void showHZIncentivizedAd(string tag)
        {
            Play(IncentivizedAdDisplayListenerDelegate, tag);
        }

        private static void Play(Action<string, string> listener, string tag)
        {
            if (listener != null)
            {
                listener("show", tag);
                listener("hide", tag);
            }
        }
    }
}
