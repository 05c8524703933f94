/*
 * Adapts the AlleTro.Bridge ad calls to the Mediator contract for three ad formats. Init starts
 * the SDK with a flag chosen from _mode, so SetData must run first. It then registers three
 * display listeners and hooks one bridge delegate per format. Fetch and Show route a placement tag
 * to the bridge call for its AdType. Bridge events come back as state strings, which the three
 * handlers turn into Mediator.State values and forward through the matching OnStaticStateChanged,
 * OnVideoStateChanged or OnRewardedStateChanged action.
 */
namespace PluginsTemplate.Ads
{
      public class HeyzapMediator : Mediator
      {


            public HeyzapMediator()
            {

            }

            public override void Init()
            {
                  // _mode is set by SetData; the two branches differ only in the option flag
                  // passed to the start call.
                  if (_mode == Managers.Mode.NON_AUTOMATIC)
                  {
                        AlleTro.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_DISABLE_AUTOMATIC_FETCHING");
                  }
                  else
                  {
                        AlleTro.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_NO_OPTIONS");
                  }

                  // These three listener names correspond to the three bridge delegates subscribed
                  // just below. Each delegate then delivers (state, tag) pairs for one format.
                  AlleTro.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
                  AlleTro.Bridge.setDisplayListenerHeyzapAds("VideoAdDisplayListener");
                  AlleTro.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
                  // Subscriptions use +=, so calling Init twice attaches each handler twice and
                  // every bridge event is forwarded twice.
                  AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += onHeyzapStaticStateChanged;
                  AlleTro.Bridge.VideoAdDisplayListenerDelegate += onHeyzapVideoStateChanged;
                  AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += onHeyzapRewardStateChanged;
            }

            public override void ShowSuite()
            {
                  AlleTro.Bridge.showMediationTestSuiteHeyzapAds();
            }

            /// <summary>
            /// An AdType outside the three cases matches no branch, so nothing is fetched.
            /// </summary>
            public override void Fetch(string tag, Managers.AdType adType)
            {
                  switch (adType)
                  {
                        case Managers.AdType.Static:
                              AlleTro.Bridge.fetchHZInterstitialAd(tag);
                              break;
                        case Managers.AdType.Video:
                              AlleTro.Bridge.fetchHZVideoAd(tag);
                              break;
                        case Managers.AdType.Rewarded:
                              AlleTro.Bridge.fetchHZIncentivizedAd(tag);
                              break;
                  }
            }

            /// <summary>
            /// Routing is the same as in Fetch. Show does not check that a fetch succeeded first,
            /// so any readiness check belongs to the caller or the bridge.
            /// </summary>
            public override void Show(string tag, Managers.AdType adType)
            {
                  switch (adType)
                  {
                        case Managers.AdType.Static:
                              AlleTro.Bridge.showHZInterstitialAd(tag);
                              break;
                        case Managers.AdType.Video:
                              AlleTro.Bridge.showHZVideoAd(tag);
                              break;
                        case Managers.AdType.Rewarded:
                              AlleTro.Bridge.showHZIncentivizedAd(tag);
                              break;
                  }
            }

            /// <summary>
            /// Load results and display events are tested in two separate if chains. Because the
            /// strings are distinct, one call forwards at most one State: for example
            /// "fetch_failed" gives LOAD_INCOMPLETE and "hide" gives CLOSE. Unknown strings are
            /// ignored. OnStaticStateChanged must be assigned before events arrive, since invoking
            /// a null Action throws NullReferenceException.
            /// </summary>
            void onHeyzapStaticStateChanged(string state, string tag)
            {
                  if (state.Equals("available"))
                  {
                        OnStaticStateChanged(tag, State.LOAD_COMPLETE);
                  }
                  else if (state.Equals("fetch_failed"))
                  {
                        OnStaticStateChanged(tag, State.LOAD_INCOMPLETE);
                  }

                  if (state.Equals("show"))
                  {
                        OnStaticStateChanged(tag, State.SHOW);
                  }
                  else if (state.Equals("hide"))
                  {
                        OnStaticStateChanged(tag, State.CLOSE);
                  }
                  else if (state.Equals("failed"))
                  {
                        OnStaticStateChanged(tag, State.FAILED);
                  }
            }

            /// <summary>
            /// Uses the same mapping as the static handler, forwarded through OnVideoStateChanged.
            /// </summary>
            void onHeyzapVideoStateChanged(string state, string tag)
            {
                  if (state.Equals("available"))
                  {
                        OnVideoStateChanged(tag, State.LOAD_COMPLETE);
                  }
                  else if (state.Equals("fetch_failed"))
                  {
                        OnVideoStateChanged(tag, State.LOAD_INCOMPLETE);
                  }

                  if (state.Equals("show"))
                  {
                        OnVideoStateChanged(tag, State.SHOW);
                  }
                  else if (state.Equals("hide"))
                  {
                        OnVideoStateChanged(tag, State.CLOSE);
                  }
                  else if (state.Equals("failed"))
                  {
                        OnVideoStateChanged(tag, State.FAILED);
                  }
            }

            /// <summary>
            /// Uses a single else-if chain over the same five strings, so the mapping matches the
            /// other two handlers; results go to OnRewardedStateChanged.
            /// </summary>
            void onHeyzapRewardStateChanged(string state, string tag)
            {
                  if (state.Equals("available"))
                  {
                        OnRewardedStateChanged(tag, State.LOAD_COMPLETE);
                  }
                  else if (state.Equals("fetch_failed"))
                  {
                        OnRewardedStateChanged(tag, State.LOAD_INCOMPLETE);
                  }
                  else if (state.Equals("show"))
                  {
                        OnRewardedStateChanged(tag, State.SHOW);
                  }
                  else if (state.Equals("hide"))
                  {
                        OnRewardedStateChanged(tag, State.CLOSE);
                  }
                  else if (state.Equals("failed"))
                  {
                        OnRewardedStateChanged(tag, State.FAILED);
                  }
            }
      }
}
