// Stand-in for the OneSignal push SDK (Com.OneSignal): a stored player id and notifications the device is told to open.
using System;
using System.Collections.Generic;
using System.IO;
using AndroidStandIn;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        internal Action<OSNotificationOpenedResult> NotificationOpened;

        public static OneSignal Current { get; } = new();

        /// <summary>
        /// The app id is ignored in this stub, whereas the OneSignal SDK registers the device under
        /// it.
        /// </summary>
        public Builder StartInit(string appId) => new Builder(this);

        // A Guid made once and kept in <DataDir>/onesignal-player.txt; no push token.
        public void IdsAvailable(Action<string, string> idsAvailable)
        {
            string file = Path.Combine(Device.DataDir, "onesignal-player.txt");
            string playerId;
            lock (this)
            {
                playerId = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                if (playerId == "")
                    File.WriteAllText(file, playerId = Guid.NewGuid().ToString());
            }
            idsAvailable?.Invoke(playerId, null);
        }

        public class Builder
        {
            readonly OneSignal owner;
            Action<OSNotificationOpenedResult> opened;

            internal Builder(OneSignal owner)
            {
                this.owner = owner;
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) => this.Also(() => opened = handler);

            public void EndInit() => owner.NotificationOpened = opened;
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }
}
