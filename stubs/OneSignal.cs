// Stand-in for the OneSignal push plug-in, a push service that is not rebuilt: it answers a new user
// id and token, and Deliver hands a notification to the handler as if the app were in focus.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    static NotificationReceived handler;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationDelegate)
    {
        handler = notificationDelegate;
    }

    public static void GetIdsAvailable(IdsAvailableCallback callback)
    {
        callback(Guid.NewGuid().ToString(), Guid.NewGuid().ToString("N"));
    }

    /// <summary>For the host and tests: a notification arrives.</summary>
    public static void Deliver(string message)
    {
        if (handler != null)
            handler(message, new Dictionary<string, object>(), true);
    }

    internal static void Reset()
    {
        handler = null;
    }
}
