// Stand-in for the push notification service (the OneSignal SDK that src/PushNotifHandler.cs
// calls). It is a plain stand-in: it registers nowhere; Init keeps the handler and prints one
// "[push] ..." line. No notification ever arrives.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    static NotificationReceived _handler;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        _handler = inNotificationDelegate;
        Console.WriteLine("[push] initialized for app " + appId + " (project " + googleProjectNumber + ")");
    }
}
