/*
 * Opens the studio's Facebook, Twitter and Google+ pages, its Google Play listing and a support
 * mail through the Bridge. Init asks the Bridge to check three Android package names, and
 * CheckPackageInstalled stores each answer in the matching flag. The flags therefore stay false
 * until answers arrive. ShowFacebook and ShowTwitter read their flags at call time to pick an
 * in-app link or a web page.
 */
using System.Collections;
using ClashOfClickers.Managers;
using AlleTro;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    public class SocialManager : Manager<SocialManager>
    {
        private IThirdPartiesData _socialData;
        /// <summary>
        /// Set only by GetAppInfo from the lookup's trackId; 0 until then.
        /// </summary>
        private int appID;

        private bool _facebookInstalled = false;
        private bool _twitterInstalled = false;
        private bool _googleInstalled = false;

        /// <summary>
        /// These names are what CheckPackageInstalled compares against, so editing one changes
        /// which answer sets which flag.
        /// </summary>
        private string _facebookURL = "com.facebook.katana";
        private string _twitterURL = "com.twitter.android";
        private string _googlePlusURL = "com.google.android.apps.plus";

        #region Getters & Setters

        /// <summary>
        /// The public setters let other code override the detected state.
        /// </summary>
        public bool FacebookInstalled { get { return _facebookInstalled; } set { _facebookInstalled = value; } }

        public bool TwitterInstalled { get { return _twitterInstalled; } set { _twitterInstalled = value; } }

        public bool GoogleInstalled { get { return _googleInstalled; } set { _googleInstalled = value; } }

        #endregion

        public override void Init()
        {
            base.Init();

            Bridge.addEventListener("PACKAGE_INSTALLED");
            Bridge.OnPackageInstalled += CheckPackageInstalled;

            Bridge.CheckIsPackageInstalled(_facebookURL);
            Bridge.CheckIsPackageInstalled(_twitterURL);
            Bridge.CheckIsPackageInstalled(_googlePlusURL);

            GetAppInfo();
        }

        public void SetSocialData(IThirdPartiesData socialData)
        {
            _socialData = socialData;
        }

        public void ShowFacebook()
        {
            if (!IsInitialized())
                return;

            // When the app is installed, the page is wrapped in an app link so it opens inside the
            // app; otherwise the web page opens.
            if (_facebookInstalled)
                Bridge.openUrl("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioGames");
            else
                Bridge.openUrl("https://www.facebook.com/ExampleStudioGames");
        }

        public void ShowTwitter()
        {
            if (!IsInitialized())
                return;

            if (_twitterInstalled)
                Bridge.openUrl("twitter://user?user_id=000000000"); // Don't change this url, because it only works with user id
            else
                Bridge.openUrl("https://twitter.com/examplestudio");
        }

        public void ShowGoogle()
        {
            if (!IsInitialized())
                return;
            
            // Status: It is not possible for Google Plus to open in the app

            if (_googleInstalled)
                Bridge.openUrl("https://plus.google.com/+ExampleStudioGames/posts");
            else
                Bridge.openUrl("https://plus.google.com/+ExampleStudioGames/posts");
        }

        public void ShowRateUs()
        {
            
            if (!IsInitialized())
                return;

            // The store listing is addressed by the bundle identifier.
            Bridge.openUrl("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
        }

        public void ShowMail()
        {

            string email = "support@studio.example";

            // The message text ends with the app version and data version. For example, version
            // 1.2 with data version 7 appends " v1.2 dm7" to the support text.
            string messageText = TextsInGameData.Instance.SETTINGS_SUPPORT_MESSAGE + " v"
                                 + Application.version + " dm" + EconomyManager.Instance.CurrentDataVersion;
            
            Bridge.sendMail(messageText, email);
        }

        /// <summary>
        /// A coroutine that waits for an app lookup request keyed by the bundle identifier, then
        /// reads results[0].trackId into appID. Only ArgumentOutOfRangeException is caught and
        /// logged.
        /// </summary>
        private IEnumerator GetAppInfo()
        {
            WWW www = new WWW("http://itunes.apple.com/lookup?bundleId=" + Application.bundleIdentifier);
            yield return www;

            try
            {
                // resut is only used in the log line below.
                bool resut = PMNiceJson.JsonNode.ParseJsonString(www.text).ContainsKey("results");

                Debug.Log("Json: " + www.text + " " + resut);

                PMNiceJson.JsonNode m_N = PMNiceJson.JsonNode.ParseJsonString(www.text);
                Debug.Log("trackID: " + m_N["results"][0]["trackId"].ToJsonPrettyPrintString());
                appID = (int)m_N["results"][0]["trackId"];
                Debug.Log(appID);
            }
            catch (System.ArgumentOutOfRangeException ex)
            {
                Debug.Log("Failed on UIRateUS. Reason: " + ex.Message);
            }
        }

        // URLs on Android: 
        // FB: com.facebook.katana
        // Google+: com.google.android.apps.plus
        // Twitter: com.twitter.android

        private void CheckPackageInstalled(string packageName, bool result)
        {
            // Answers for any other package name are ignored.
            if (packageName == _facebookURL)
                _facebookInstalled = result;
            else if (packageName == _twitterURL)
                _twitterInstalled = result;
            else if (packageName == _googlePlusURL)
                _googleInstalled = result;
        }
    }
}
