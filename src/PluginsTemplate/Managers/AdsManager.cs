/*
 * Sends ad requests from game code to one chosen mediator and passes the mediator's state changes
 * back to callback objects kept per tag. Init builds the mediator from the serialized type, hands
 * it the mode and the three IDs, and subscribes one handler per ad type. Callbacks live in three
 * dictionaries keyed by tag, one per ad type; Fetch, Show and GetCallbacks create entries on
 * demand. One state field, shared by every type and tag, blocks Show while an ad is on screen.
 * SHOW pauses audio and sets the time scale to 0; CLOSE and FAILED set both back.
 */
using System;
using System.Collections.Generic;
using AlleTro;
using TaldeNor.DesignPatterns;
using PluginsTemplate.Ads;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    public class AdsManager : Manager<AdsManager>
    {
        /// <summary>
        /// Optional gates for Show: when one is set and returns true, Show returns without asking
        /// the mediator for an ad of that type, so true means skip.
        /// </summary>
        public static Func<bool> VideoShowConditions = null;
        public static Func<bool> RewardedShowConditions = null;

        /// <summary>
        /// Selects the mediator Init builds; any value other than HEYZAP or ADMOBPREMIUM_HEYZAP
        /// makes Init return before base.Init and before any handler is attached.
        /// </summary>
        [SerializeField] private MediatorType _mediatorSelected;
        [SerializeField] private Mode          _mode = Mode.NON_AUTOMATIC;
        [SerializeField] private String        _staticID = String.Empty;
        [SerializeField] private String        _videoID = String.Empty;
        [SerializeField] private String        _rewardedID = String.Empty;

        private enum State
        {
            IDLE,
            SHOWING
        }

        /// <summary>
        /// Starts as IDLE, the enum default. SHOW sets it to SHOWING; LOAD_COMPLETE,
        /// LOAD_INCOMPLETE, CLOSE and FAILED of any type set it back to IDLE.
        /// </summary>
        private State    _currentAdState;
        private Mediator _mediator;

        /// <summary>
        /// An AdsCallbacks object stays in its dictionary once added, so code that subscribed
        /// through GetCallbacks keeps getting events for that tag. The handlers ignore events for
        /// tags missing from the matching dictionary.
        /// </summary>
        private Dictionary<String, AdsCallbacks> _tagStaticCallbacks   = new Dictionary<String, AdsCallbacks>();
        private Dictionary<String, AdsCallbacks> _tagVideoCallbacks    = new Dictionary<String, AdsCallbacks>();
        private Dictionary<String, AdsCallbacks> _tagRewardedCallbacks = new Dictionary<String, AdsCallbacks>();

        /// <summary>
        /// Works like VideoShowConditions, but for static ads.
        /// </summary>
        public static Func<bool> StaticShowConditions = null;

        #region Initialization

        public override void Init()
        {
            switch (_mediatorSelected)
            {
                case MediatorType.HEYZAP:
                    _mediator = new HeyzapMediator();
                    break;

                case MediatorType.ADMOBPREMIUM_HEYZAP:
                    _mediator = new AdMobPremiumHeyzapMediator();
                    break;

                default:
                    //Sin mediador por defecto, no se inicializará el adManager.
                    return;
            }

            // Reached only after a mediator is built, so the unknown-type path above skips base
            // initialisation.
            base.Init();

            _mediator.SetData(_mode, _staticID, _videoID, _rewardedID);
            _mediator.Init();

            // The handlers are attached after the mediator's Init, so a state change raised during
            // that call is not passed on.
            _mediator.OnStaticStateChanged   += onStaticStateChanged;
            _mediator.OnVideoStateChanged    += onVideoStateChanged;
            _mediator.OnRewardedStateChanged += onRewardedStateChanged;
        }

        #endregion

        public void ShowMediationSuite()
        {
            if (!IsInitialized()) return;
            _mediator.ShowSuite();
        }

        /// <summary>
        /// The tag is registered before the fetch starts, so the load result raised for it is not
        /// dropped by the handler's dictionary check.
        /// </summary>
        public void Fetch(String tag, AdType adType)
        {
            if (!IsInitialized()) return;

            switch (adType)
            {
                case AdType.Static:   if (!_tagStaticCallbacks.ContainsKey(tag))   _tagStaticCallbacks.Add(tag, new AdsCallbacks()); break;
                case AdType.Video:    if (!_tagVideoCallbacks.ContainsKey(tag))    _tagVideoCallbacks.Add(tag, new AdsCallbacks()); break;
                case AdType.Rewarded: if (!_tagRewardedCallbacks.ContainsKey(tag)) _tagRewardedCallbacks.Add(tag, new AdsCallbacks()); break;
            }
            
            _mediator.Fetch(tag, adType);
        }

        public void Show(String tag, AdType adType)
        {
            if (!IsInitialized()) return;

            // A Show call made while any ad is showing does nothing, and no callback fires for it.
            if (_currentAdState != State.SHOWING)
            {
                switch (adType)
                {
                    case AdType.Static:
                        if (!_tagStaticCallbacks.ContainsKey(tag)) _tagStaticCallbacks.Add(tag, new AdsCallbacks());
                        // The tag is registered before the gate is checked, so it stays registered
                        // even when the ad is skipped.
                        if (StaticShowConditions != null && StaticShowConditions()) return;
                        break;

                    case AdType.Video:
                        if (!_tagVideoCallbacks.ContainsKey(tag)) _tagVideoCallbacks.Add(tag, new AdsCallbacks());
                        if (VideoShowConditions != null && VideoShowConditions()) return;
                        break;

                    case AdType.Rewarded:
                        if (!_tagRewardedCallbacks.ContainsKey(tag)) _tagRewardedCallbacks.Add(tag, new AdsCallbacks());
                        if (RewardedShowConditions != null && RewardedShowConditions()) return;
                        break;
                }

                _mediator.Show(tag, adType);
            }
        }

        /// <summary>
        /// Shows the ad once its load completes. The handler is declared as null first so the
        /// lambda can refer to itself and detach on its first run. If the load ends with
        /// LOAD_INCOMPLETE, the handler stays attached and a later successful load of the same tag
        /// still triggers Show. Each call adds one more handler.
        /// </summary>
        public void FetchShow(String tag, AdType adType)
        {
            Action aux = null;
            aux = () => {
                    GetCallbacks(tag, adType).OnLoadComplete -= aux;
                    Show(tag, adType);
                };
            GetCallbacks(tag, adType).OnLoadComplete += aux;
            Fetch(tag, adType);
        }

        /// <summary>
        /// Returns the same object the state handlers invoke, creating it if needed. Returns null
        /// before initialisation or for an unhandled AdType.
        /// </summary>
        public AdsCallbacks GetCallbacks(String tag, AdType adType)
        {
            if (!IsInitialized()) return null;
            switch (adType)
            {
                case AdType.Static:
                    if (!_tagStaticCallbacks.ContainsKey(tag)) _tagStaticCallbacks.Add(tag, new AdsCallbacks());
                    return _tagStaticCallbacks[tag];

                case AdType.Video:
                    if (!_tagVideoCallbacks.ContainsKey(tag)) _tagVideoCallbacks.Add(tag, new AdsCallbacks());
                    return _tagVideoCallbacks[tag];

                case AdType.Rewarded:
                    if (!_tagRewardedCallbacks.ContainsKey(tag)) _tagRewardedCallbacks.Add(tag, new AdsCallbacks());
                    return _tagRewardedCallbacks[tag];
            }

            return null;
        }

        void PauseAudio()
        {
            // Pauses all audio Unity plays through AudioListener until UnPauseAudio clears the
            // flag.
            AudioListener.pause = true;
        }

        void UnPauseAudio()
        {
            AudioListener.pause = false;
        }

        #region EventsCallbacks

        /// <summary>
        /// Turns mediator states for static ads into calls on the tag's callbacks and changes to
        /// shared state. For example, SHOW for tag "menu" pauses audio, freezes time, runs its show
        /// callbacks and logs an analytics event.
        /// </summary>
        private void onStaticStateChanged(String tag, Mediator.State state)
        {
            if (!_tagStaticCallbacks.ContainsKey(tag)) return;

            switch (state)
            {
                case Mediator.State.LOAD_COMPLETE:
                    _tagStaticCallbacks[tag].ExecuteLoadComplete();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.LOAD_INCOMPLETE:
                    _tagStaticCallbacks[tag].ExecuteLoadIncomplete();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.SHOW:
                    PauseAudio();
                    // A time scale of 0 stops the passage of game time while the ad is on screen.
                    // CLOSE and FAILED set it back to 1, not to a value saved beforehand.
                    Time.timeScale = 0;
                    _tagStaticCallbacks[tag].ExecuteShow();
                    AnalyticsManager.Instance.SendEventAds("Static", tag);
                    // Set after the callbacks and the analytics call have run, so Show is blocked
                    // from here until a later state event for any type or tag.
                    _currentAdState = State.SHOWING;
                    break;

                case Mediator.State.CLOSE:
                    UnPauseAudio();
                    Time.timeScale = 1;
                    _tagStaticCallbacks[tag].ExecuteClose();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.FAILED:
                    UnPauseAudio();
                    // Shows a fixed message through Bridge before time is restored, whichever ad
                    // type failed.
                    Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");
                    Time.timeScale = 1;
                    _tagStaticCallbacks[tag].ExecuteFailed();
                    _currentAdState = State.IDLE;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the static handler, applied to the video dictionary, with "Video" as the
        /// analytics label.
        /// </summary>
        private void onVideoStateChanged(String tag, Mediator.State state)
        {
            if (!_tagVideoCallbacks.ContainsKey(tag)) return;

            switch (state)
            {
                case Mediator.State.LOAD_COMPLETE:
                    _tagVideoCallbacks[tag].ExecuteLoadComplete();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.LOAD_INCOMPLETE:
                    _tagVideoCallbacks[tag].ExecuteLoadIncomplete();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.SHOW:
                    PauseAudio();
                    Time.timeScale = 0;
                    _tagVideoCallbacks[tag].ExecuteShow();
                    AnalyticsManager.Instance.SendEventAds("Video", tag);
                    _currentAdState = State.SHOWING;
                    break;

                case Mediator.State.CLOSE:
                    UnPauseAudio();
                    Time.timeScale = 1;
                    _tagVideoCallbacks[tag].ExecuteClose();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.FAILED:
                    UnPauseAudio();
                    Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");
                    Time.timeScale = 1;
                    _tagVideoCallbacks[tag].ExecuteFailed();
                    _currentAdState = State.IDLE;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the video handler, applied to the rewarded dictionary, except that SHOW
        /// sends no analytics event.
        /// </summary>
        private void onRewardedStateChanged(String tag, Mediator.State state)
        {
            if (!_tagRewardedCallbacks.ContainsKey(tag)) return;

            switch (state)
            {
                case Mediator.State.LOAD_COMPLETE:
                    _tagRewardedCallbacks[tag].ExecuteLoadComplete();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.LOAD_INCOMPLETE:
                    _tagRewardedCallbacks[tag].ExecuteLoadIncomplete();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.SHOW:
                    PauseAudio();
                    Time.timeScale = 0;
                    _tagRewardedCallbacks[tag].ExecuteShow();
                    _currentAdState = State.SHOWING;
                    break;

                case Mediator.State.CLOSE:
                    UnPauseAudio();
                    Time.timeScale = 1;
                    _tagRewardedCallbacks[tag].ExecuteClose();
                    _currentAdState = State.IDLE;
                    break;

                case Mediator.State.FAILED:
                    UnPauseAudio();
                    Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");
                    Time.timeScale = 1;
                    _tagRewardedCallbacks[tag].ExecuteFailed();
                    _currentAdState = State.IDLE;
                    break;
            }
        }

        #endregion
    }
}
