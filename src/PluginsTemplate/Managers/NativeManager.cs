/*
 * Wraps leaderboard and achievement calls to the native Bridge behind an authentication flag that
 * persists in PlayerPrefs. Init restores that flag and the login-attempt count and hooks the
 * authentication and score-loaded events. InitGameCenter starts a login while the player is
 * authenticated or has fewer than three recorded attempts; otherwise it raises OnInitGameCenter at
 * once. Requesting a leaderboard while logged out opens a login dialog, and a login that succeeds
 * from there opens the leaderboard. A loaded remote score syncs the high score in both directions
 * and replays stored achievements. Update also asks for confirmation before quitting on Escape.
 */
using System;
using System.Collections.Generic;
using AlleTro;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    public class NativeManager : Manager<NativeManager>
    {
        /// <summary>
        /// Raised after a successful authentication not started from the leaderboard dialog, or
        /// right away when login attempts are used up.
        /// </summary>
        public static event Action OnInitGameCenter = null;

        private IThirdPartiesData _nativeData = null;

        private bool _initializingLeaderboard = false;

        /// <summary>
        /// Persisted under "ConnectionAttemps" and never reset, so after three tries a player who
        /// never authenticates stops getting automatic logins.
        /// </summary>
        private int _connectionAttemps = 0;
        private bool _autenticated = false;
        private int _maxConnectionAttemps = 3;

        #region Getters & Setters

        public bool IsAutenticated { get { return _autenticated; } }

        #endregion

        private void Awake()
        {
            base.Awake();
        }

        // Update is called once per frame
        void Update()
        {
            // Back Button
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Each Escape release creates a new dialog; only a Yes answer quits.
                Dialog d = Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
                d.OnComplete += onQuitDialogComplete;

            }
        }

        public override void Init()
        {
            base.Init();

            // Stored as 1 or 0 because PlayerPrefs has no boolean type.
            _autenticated = PlayerPrefs.GetInt("Autenticated", 0) == 1 ? true : false;
            // A default data object is created here, and SetNativeData can replace it afterwards.
            _nativeData = new ThirdPartiesData();

            _connectionAttemps = PlayerPrefs.GetInt("ConnectionAttemps", 0);

            Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
            Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
            Bridge.OnGameCenterAuth += onGameCenterAuth;
            Bridge.OnScoreLoaded += onScoreLoaded;
        }

        public void SetNativeData(IThirdPartiesData nativeData)
        {
            _nativeData = nativeData;
        }

        public void InitGameCenter()
        {
            if (!IsInitialized())
                return;

            if (Bridge.IsPlayerConnected)
                onGameCenterAuth(true);

            // With the limit of 3, a player who has never authenticated gets logins at stored
            // counts 0, 1 and 2, and a fourth call raises OnInitGameCenter instead. The count is
            // saved before the native call.
            if (_autenticated || _connectionAttemps < _maxConnectionAttemps)
            {
                _connectionAttemps++;
                PlayerPrefs.SetInt("ConnectionAttemps", _connectionAttemps);
                PlayerPrefs.Save();

                Bridge.initGameCenterManager();
            }
                
            else
            {
                if (OnInitGameCenter != null)
                    OnInitGameCenter();
            }
        }

        public void InitScore()
        {
            if (!IsInitialized())
                return;
            
            // The loaded score comes back through onScoreLoaded, which syncs the high score and
            // replays achievements.
            if (_autenticated)
                Bridge.loadCurrentPlayerScore(_nativeData.GetLeaderboardID());
        }

        public void ShowLeaderboard(string id)
        {            
            if (!IsInitialized())
                return;

            if (_autenticated)
                Bridge.showLeaderboard(id);
            else
            {
                // Marks the login as started from the leaderboard, so onGameCenterAuth opens the
                // leaderboard instead of raising OnInitGameCenter.
                _initializingLeaderboard = true;
                Dialog d = Dialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?", "Yes", "No");
                d.OnComplete += onDialogComplete;
            }
        }


        public void ReportScore(int score)
        {
            if (!IsInitialized())
                return;
            
            // Scores reported while logged out are dropped here rather than queued.
            if (_autenticated && _nativeData != null)
                Bridge.reportScore(score, _nativeData.GetLeaderboardID());
        }

        public void UnlockAchievements(string id)
        {
            
            if (!IsInitialized())
                return;

            // Each achievement is recorded locally first, so onScoreLoaded can send it again after
            // a later login.
            _nativeData.AddUnlockedAchievement(id);
            if (_autenticated)
                Bridge.UnlockAchievement(id);
        }

        private void onQuitDialogComplete(bool result)
        {
            if (result)
                Application.Quit();
        }

        private void onDialogComplete(bool result)
        {
            // Yes starts a login and keeps _initializingLeaderboard set; No clears it.
            if (result)
                Bridge.initGameCenterManager();
            else
                _initializingLeaderboard = false;
        }

        private void onGameCenterAuth(bool resultIsSucceeded)
        {
            if (resultIsSucceeded)
            {
                _autenticated = true;
                // Only success writes the flag, so a failed authentication leaves the earlier
                // stored value.
                PlayerPrefs.SetInt("Autenticated", _autenticated ? 1 : 0);

                // The leaderboard opened here comes from _nativeData.GetLeaderboardID().
                if (_initializingLeaderboard)
                    Bridge.showLeaderboard(_nativeData.GetLeaderboardID());

                if (!_initializingLeaderboard)
                {
                    if (OnInitGameCenter != null)
                        OnInitGameCenter();
                }
            }
            // Cleared whether the authentication succeeded or not.
            _initializingLeaderboard = false;
        }

        private void onScoreLoaded(bool resultIsSucceeded, int loadedScore)
        {
            if (resultIsSucceeded)
            {

                // For example, with a local score of 50 and a remote score of 80, the local score
                // becomes 80 and nothing is reported. With 120 local and 80 remote, the local
                // score stays and 120 is reported.
                if (loadedScore > _nativeData.GetHighScore())
                {
                    _nativeData.SetHighScore (loadedScore);
                }

                if(_nativeData.GetHighScore() > 0 && _nativeData.GetHighScore() > loadedScore)
                    Bridge.reportScore(_nativeData.GetHighScore(), _nativeData.GetLeaderboardID());

                // Every stored achievement is sent again on each successful load.
                List<string> achievements = _nativeData.GetUnlockedAchievements();

                for (int i = 0; i < achievements.Count; i++)
                    Bridge.UnlockAchievement(achievements [i]);
            }
        }
    }
}
