/*
 * Registers a OneSignal push notification callback at Start; HandleNotification receives each
 * notification and ignores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushNotifHandler : MonoBehaviour
{
    public PushNotifHandler ()
    {
		
	}

	// Use this for initialization
	void Start ()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {

    }
}
