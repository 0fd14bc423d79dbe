/*
 * Receives push notification openings and routes them to screens. When the stored activity is
 * alive, the payload is handled at once. Otherwise the payload is parked in the application's data
 * field, and SetActivity handles it when an activity registers. A "News" type fetches the article
 * named by "TargetId" on a pool thread and opens its detail screen; a "Refund" type sets the
 * static flag and shows the refunds fragment.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Com.OneSignal.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading;
using Java.Lang;

namespace Zenbedex.Droid.Others
{
    public class NotificationHandler : Java.Lang.Object
    {
        //Flag for refund badge
        public static bool isNotification;
        /// <summary>
        /// Set by SetActivity; a destroyed activity is treated as absent.
        /// </summary>
        Android.App.Activity activity { get; set; }

        public void NotificationOpened(OSNotificationOpenedResult result)
        {
            Dictionary<string, object> objects = result.notification.payload.additionalData;

            if (activity != null && !activity.IsDestroyed)
                HandleNotification(objects);
            else if (activity != null)
                ((MyApplication)activity.Application).data = objects;
            else
                ((MyApplication)Android.App.Application.Context).data = objects;
        }

        public void SetActivity(Android.App.Activity activity)
        {
            this.activity = activity;
            // A payload parked while no live activity existed is processed now, against this
            // activity.
            if(((MyApplication)activity.Application).data != null)
            {
                HandleNotification(((MyApplication)activity.Application).data);
            }
        }

        public Android.App.Activity GetActivity()
        {
            if (activity != null && !activity.IsDestroyed)
                return activity;
            return null;
        }

        void HandleNotification(Dictionary<string, object> data)
        {
            if (data != null)
            {
                try
                {
                    // A missing "Type" gives an empty string, which matches neither branch.
                    string type = data.GetValueOrDefault("Type", string.Empty).ToString();
                    if (type.Equals("News"))
                    {
                        // A missing "TargetId" falls back to "0".
                        var newsId = data.GetValueOrDefault("TargetId", "0").ToString();
                        // GetNews runs off the UI thread and switches back only to start the
                        // detail activity.
                        ThreadPool.QueueUserWorkItem(o => GetNews(Convert.ToInt32(newsId)));
                    }
                    if (type.Equals("Refund"))
                    {
                        NotificationHandler.isNotification = true;
                        ((MainActivity)activity).forceItemVisibility = true;
                        ((MainActivity)activity).ShowFragment("I tuoi rimborsi");
                    }
                }
                catch (System.Exception e)
                {
                    // Any failure while routing is swallowed, so the payload is still cleared
                    // below.
                    e.GetBaseException();
                }
            }
            // The payload parked on the application is cleared, so it is handled once.
            ((MyApplication)activity.Application).data = null;
        }

        void HandleError(string error)
        {

        }

        void GetNews(int newsId)
        {
            // HandleError does nothing, so a failed fetch simply gives a null article and nothing
            // opens.
            var article = NewsModel.Get(newsId, HandleError);
            if (article != null)
            {
                var intent = new Intent(activity, typeof(NewsDetailActivity));
                intent.PutExtra("News", Newtonsoft.Json.JsonConvert.SerializeObject(article));
                // The activity is started on the UI thread because this method runs on a pool
                // thread.
                activity.RunOnUiThread(() => activity.StartActivity(intent));
            }
        }
    }
}
