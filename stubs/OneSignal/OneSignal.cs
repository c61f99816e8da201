// Stand-in for the push notification SDK: keeps the opened-notification handler and hands it the
// notifications that the phone stand-in's "notify" command opens.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class Builder
    {
        private NotificationOpened opened;

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            Handler = opened;
            Device.OnNotificationOpened += data => opened(new OSNotificationOpenedResult
            {
                notification = new OSNotification { payload = new OSNotificationPayload { additionalData = data } }
            });
        }
    }

    public static NotificationOpened Handler { get; private set; }

    /// <summary>
    /// The app id is ignored here and nothing registers with a push service, unlike the real SDK,
    /// which initializes with that id.
    /// </summary>
    public static Builder StartInit(string appId)
    {
        return new Builder();
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}
