using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the OneSignal push service when the component starts and registers a handler for
/// notifications the user opens. The handler reads an optional "openScreen" entry from the
/// notification's extra data.
/// </summary>
public class OneSignalManager : MonoBehaviour
{
    public void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID").HandleNotificationOpened(HandleNotificationOpened).EndInit();
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;

        Dictionary<string, object> additionalData = payload.additionalData;
        // Extra data may be absent, so both the dictionary and the key are checked before the
        // value is read.
        if (additionalData != null && additionalData.ContainsKey("openScreen"))
        {
            string screenID = (string)additionalData["openScreen"];
        }
    }
}
