/*
 * Sets up the Android application process. On creation it records itself in a static Instance,
 * configures and starts the shared image loader, and registers a notification-opened handler with
 * OneSignal. When OneSignal reports the push player id, that id is stored on ZenbedexAppCenter
 * rather than on this class's PlayerId.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Graphics;
using Android.OS;
using Android.Support.Multidex;
using Com.OneSignal;
using Com.Nostra13.Universalimageloader.Core;
using Zenbedex.Droid.Others;

namespace Zenbedex.Droid
{
    /// <summary>
    /// Android creates this class from the manifest attribute before any activity starts.
    /// </summary>
    [Application(Label = "Norvivia", Icon = "@mipmap/icon")]
    public class MyApplication : MultiDexApplication
    {
        /// <summary>
        /// The running application, set in OnCreate.
        /// </summary>
        public static MyApplication Instance;

        public ImageLoader imageLoader { get; set; }

        /// <summary>
        /// Registered with OneSignal for opened notifications; MainActivity hands it the activity.
        /// </summary>
        public NotificationHandler notificationHandler { get; set; }

        public string PlayerId { get; set; }

        public Dictionary<string, object> data = null;

        /// <summary>
        /// Constructor that Xamarin.Android needs to build the managed object for a Java-created
        /// instance; it only forwards to the base class.
        /// </summary>
        public MyApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Instance is set before the other setup steps, so code they call can already reach
            // it.
            Instance = this;
            InitImageLoader();

            notificationHandler = new NotificationHandler();
            OneSignal.Current.StartInit(ConfigurationHelper.OneSignalAppId)
                .HandleNotificationOpened(notificationHandler.NotificationOpened)
                .EndInit();
            // The player id is sent to the server once a user is signed in (MainActivity).
            OneSignal.Current.IdsAvailable((playerId, pushToken) => ZenbedexAppCenter.Instance.PlayerId = playerId);
        }

        private void InitImageLoader()
        {
            // RGB_565 stores 2 bytes per pixel instead of 4 for ARGB_8888, which halves bitmap
            // memory but drops transparency.
            var options = new DisplayImageOptions.Builder()
                    .CacheOnDisk(true)
                    .ImageScaleType(Com.Nostra13.Universalimageloader.Core.Assist.ImageScaleType.Exactly)
                    .ConsiderExifParams(true)
                    .BitmapConfig(Bitmap.Config.Rgb565)
                    .Build();
            // The disk cache is capped at 25 files, and downloads go through the custom
            // downloader.
            var config = new ImageLoaderConfiguration.Builder(this)
                            .DiskCacheFileCount(25)
                            .ImageDownloader(new NostraCustomDowloader(this))
                            .ThreadPriority(Java.Lang.Thread.MaxPriority)
                            .DefaultDisplayImageOptions(options)
                            .Build();
            imageLoader = ImageLoader.Instance;
            // ImageLoader.Instance is the library's shared loader, so this configuration applies
            // everywhere it is used.
            imageLoader.Init(config);
        }
    }
}
