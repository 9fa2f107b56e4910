// Stand-in for the OneSignal push SDK: no push service is reached. Initialisation is recorded,
// the device gets one local player id, and no notification ever opens.
using UnityEngine;

public class OneSignal : MonoBehaviour
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    /// <summary>The id this stand-in gives the device.</summary>
    public const string LocalPlayerId = "local-push-player";

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public static bool initialized { get; private set; }

    internal static NotificationOpened notificationOpened;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder(appID);
    }

    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        inIdsAvailableDelegate(LocalPlayerId, null);
    }

    public class UnityBuilder
    {
        public UnityBuilder(string appID)
        {
            this.appID = appID;
        }

        public string appID { get; private set; }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpened = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            initialized = true;
        }
    }
}

public class OSNotificationOpenedResult
{
}
