/*
 * Fetches a static ad for the configured tag at startup and, if it loads, shows it only after game
 * center initialization reports back. Start subscribes to the load callbacks, and each outcome
 * unsubscribes both, so a later result for the same tag is not handled here. On failure game
 * center is still initialized, with no ad shown, and the component removes itself.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using PluginsTemplate.Managers;

namespace PluginsTemplate.Ads
{
  public class InitialAd : MonoBehaviour
  {

    [SerializeField]
    string TAG_INITIAL = "scoremenu";
    bool _initialized = false;

    void Start()
    {
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static).OnLoadComplete += onAdLoadComplete;
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static).OnLoadIncomplete += onAdLoadIncomplete;
      Singleton<AdsManager>.Instance.Fetch(TAG_INITIAL, AdType.Static);
    }

    void onAdLoadComplete()
    {
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static).OnLoadComplete -= onAdLoadComplete;
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static).OnLoadIncomplete -= onAdLoadIncomplete;
      // Subscribing before calling InitGameCenter means an OnInitGameCenter event raised during
      // that call is still caught.
      NativeManager.OnInitGameCenter += onGameCenterInit;
      Singleton<NativeManager>.Instance.InitGameCenter();
    }

    void onAdLoadIncomplete()
    {
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static).OnLoadComplete -= onAdLoadComplete;
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static).OnLoadIncomplete -= onAdLoadIncomplete;
      Singleton<NativeManager>.Instance.InitGameCenter();
      DestroyImmediate(this);
    }

    void onGameCenterInit()
    {
      NativeManager.OnInitGameCenter -= onGameCenterInit;
      Singleton<AdsManager>.Instance.GetCallbacks(TAG_INITIAL, AdType.Static);
      Singleton<AdsManager>.Instance.Show(TAG_INITIAL, AdType.Static);
    }

    void onFirstAdShow()
    {
      DestroyImmediate(this);
    }
  }
}
