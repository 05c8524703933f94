// Stand-in for the AppsFlyer SDK: attribution tracking has no server here, so the settings are
// only logged.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: dev key set");
    }

    public static void setAppID(string appID)
    {
        Debug.Log("AppsFlyer: app id " + appID);
    }
}
