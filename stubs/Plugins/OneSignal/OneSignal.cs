// Stand-in for the OneSignal Unity SDK (old static API): no push service; answers with a local id and push token.
using System;
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public delegate void IdsAvailable(string playerID, string pushToken);

    private static readonly string playerId = Guid.NewGuid().ToString();
    private static readonly string pushToken = Guid.NewGuid().ToString("N");

    private static NotificationReceived notificationDelegate;
    private static bool inAppAlertNotification;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        notificationDelegate = inNotificationDelegate;
    }

    public static void EnableInAppAlertNotification(bool enable)
    {
        inAppAlertNotification = enable;
    }

    public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
    {
        inIdsAvailableDelegate(playerId, pushToken);
    }
}
