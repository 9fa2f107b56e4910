// Stand-in for the AppsFlyer attribution SDK: nothing is sent; the key, app id and uninstall
// token given to it are kept.
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static string devKey { get; private set; }

    public static string appId { get; private set; }

    public static string uninstallToken { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        appId = appleAppId;
    }

    public static void updateServerUninstallToken(string token)
    {
        uninstallToken = token;
    }
}
