/*
 * Keeps the callbacks of one ad placement as events, one per state change. Each Execute method
 * raises its matching event and does nothing when nobody has subscribed.
 */
using System;

namespace PluginsTemplate.Managers
{
    /// <summary>
    /// The callbacks of one ad placement. AdsManager executes them as the ad's state changes.
    /// </summary>
    public class AdsCallbacks
    {
        public event Action OnLoadComplete;
        public event Action OnLoadIncomplete;
        public event Action OnShow;
        public event Action OnClose;
        public event Action OnFailed;

        public void ExecuteLoadComplete()
        {
            Execute(OnLoadComplete);
        }

        public void ExecuteLoadIncomplete()
        {
            Execute(OnLoadIncomplete);
        }

        public void ExecuteShow()
        {
            Execute(OnShow);
        }

        public void ExecuteClose()
        {
            Execute(OnClose);
        }

        public void ExecuteFailed()
        {
            Execute(OnFailed);
        }

        private static void Execute(Action callback)
        {
            // An event with no subscribers is null, so calling it unchecked would throw. Handlers
            // run in the order they subscribed, and one that throws stops the rest.
            if (callback != null)
            {
                callback();
            }
        }
    }
}
