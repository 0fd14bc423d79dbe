using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Graphics;
using Android.OS;
using Android.Support.Multidex;
using Com.Nostra13.Universalimageloader.Core;
using Zenbedex.Droid.Others;
using Com.Nostra13.Universalimageloader.Cache.Disc.Naming;

namespace Zenbedex.Droid
{
    [Application(Label = "Norvivia", Icon = "@mipmap/icon")]
    public class MyApplication : MultiDexApplication
    {
        public ImageLoader imageLoader { get; set; }

        public string PlayerId { get; set; }

        /// <summary>
        /// Stays null until something assigns it.
        /// </summary>
        public Dictionary<string, object> data = null;

        /// <summary>
        /// Android needs this JNI constructor to create the managed peer of the application object.
        /// </summary>
        public MyApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            InitImageLoader();
        }

        private void InitImageLoader()
        {
            // Rgb565 stores two bytes per pixel instead of four and drops alpha, so transparent
            // images lose their transparency.
            var options = new DisplayImageOptions.Builder()
                    .CacheOnDisk(true)
                    .ImageScaleType(Com.Nostra13.Universalimageloader.Core.Assist.ImageScaleType.Exactly)
                    .ConsiderExifParams(true)
                    .BitmapConfig(Bitmap.Config.Rgb565)
                    .Build();
            // The disk cache is capped at 25 files.
            var config = new ImageLoaderConfiguration.Builder(this)
                            .DiskCacheFileCount(25)
                            .ImageDownloader(new NostraCustomDowloader(this))
                            .ThreadPriority(Convert.ToInt32(ThreadPriority.UrgentAudio))
                            .DefaultDisplayImageOptions(options)
                            .Build();
            // The shared singleton must be initialised once here before any display call.
            imageLoader = ImageLoader.Instance;
            imageLoader.Init(config);
        }
    }
}
