/*
 * Defines the contract each ad network adapter fulfils: configuration through SetData, then Init,
 * and Fetch and Show per tag and AdType. Results come back as State values through the three
 * public actions, one per format, which must be assigned before the adapter raises events.
 */
using System;

namespace PluginsTemplate.Ads
{
      public abstract class Mediator
      {
            public Action<string, State> OnStaticStateChanged;
            public Action<string, State> OnVideoStateChanged;
            public Action<string, State> OnRewardedStateChanged;

            protected Managers.Mode _mode;
            protected string _staticID = string.Empty;
            protected string _videoID = string.Empty;
            protected string _rewardedID = string.Empty;

            protected Mediator(){}

            /// <summary>
            /// Call this before Init, because adapters read these fields there; HeyzapMediator
            /// reads _mode to pick its start flag.
            /// </summary>
            public void SetData(Managers.Mode mode, string staticID, string videoID, string rewardedId)
            {
                  _mode = mode;
                  _staticID = staticID;
                  _videoID = videoID;
                  _rewardedID = rewardedId;
            }

            public abstract void Init();
            public abstract void Fetch(string tag, Managers.AdType adType);
            public abstract void Show(string tag, Managers.AdType adType);
            public virtual void ShowSuite(){}

            public enum State
            {
                  LOAD_COMPLETE,
                  LOAD_INCOMPLETE,
                  SHOW,
                  CLOSE,
                  FAILED
            }
      }
}
