// Stand-in for the OneSignal push SDK (Com.OneSignal): a stored player id and notifications the device is told to open.
using System;
using System.Collections.Generic;
using System.IO;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        static readonly OneSignal current = new OneSignal();

        internal Action<OSNotificationOpenedResult> NotificationOpened;
        internal string AppId;

        public static OneSignal Current
        {
            get { return current; }
        }

        public Builder StartInit(string appId)
        {
            return new Builder(this, appId);
        }

        /// <summary>
        /// Answers at once with this device's player id: a new Guid the first time, kept in
        /// &lt;DataDir&gt;/onesignal-player.txt. There is no push token.
        /// </summary>
        public void IdsAvailable(Action<string, string> idsAvailable)
        {
            string file = Path.Combine(AndroidStandIn.Device.DataDir, "onesignal-player.txt");
            string playerId = null;
            lock (this)
            {
                if (File.Exists(file))
                    playerId = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(playerId))
                {
                    playerId = Guid.NewGuid().ToString();
                    File.WriteAllText(file, playerId);
                }
            }
            idsAvailable?.Invoke(playerId, null);
        }

        public class Builder
        {
            readonly OneSignal owner;
            readonly string appId;
            Action<OSNotificationOpenedResult> opened;

            internal Builder(OneSignal owner, string appId)
            {
                this.owner = owner;
                this.appId = appId;
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
            {
                opened = handler;
                return this;
            }

            public void EndInit()
            {
                owner.AppId = appId;
                owner.NotificationOpened = opened;
            }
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
