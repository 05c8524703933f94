// Stand-in for the Facebook SDK (Facebook.Unity): there is no Facebook app here, so Init completes
// at once and calls back, and ActivateApp only logs the app activation.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }
    }
}
