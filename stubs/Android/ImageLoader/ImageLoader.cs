// Stand-in for Universal Image Loader (Com.Nostra13.Universalimageloader): fetches through the configured downloader on the thread pool, shows the BMP-decoded picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Download;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace Com.Nostra13.Universalimageloader.Core
{
    public class ImageLoader : Java.Lang.Object
    {
        static readonly ImageLoader instance = new ImageLoader();

        ImageLoaderConfiguration configuration;
        // The last load asked for each view: an older load that finishes later is cancelled.
        readonly ConditionalWeakTable<ImageView, object> lastLoad = new ConditionalWeakTable<ImageView, object>();

        public static ImageLoader Instance
        {
            get { return instance; }
        }

        public bool IsInited
        {
            get { return configuration != null; }
        }

        public void Init(ImageLoaderConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentException("ImageLoader configuration can not be initialized with null");
            if (this.configuration == null)
                this.configuration = configuration;
        }

        public void DisplayImage(string uri, ImageView imageView)
        {
            DisplayImage(uri, imageView, null, null);
        }

        /// <summary>
        /// A null or empty uri clears the view. Otherwise the picture is fetched and decoded on
        /// the thread pool, then set on the UI loop; a failed fetch or decode leaves the view
        /// blank and calls OnLoadingFailed.
        /// </summary>
        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options, IImageLoadingListener listener)
        {
            if (configuration == null)
                throw new Java.Lang.Exception("ImageLoader must be init with configuration before using");
            if (imageView == null)
                throw new ArgumentException("Wrong arguments were passed to displayImage() method (ImageView reference must not be null)");

            var token = new object();
            lock (lastLoad)
            {
                lastLoad.Remove(imageView);
                lastLoad.Add(imageView, token);
            }

            if (string.IsNullOrEmpty(uri))
            {
                listener?.OnLoadingStarted(uri, imageView);
                imageView.SetImageBitmap(null);
                listener?.OnLoadingComplete(uri, imageView, null);
                return;
            }

            listener?.OnLoadingStarted(uri, imageView);
            var downloader = configuration.Downloader;
            ThreadPool.QueueUserWorkItem(o =>
            {
                Bitmap bitmap = null;
                FailReason failure = null;
                try
                {
                    using (var stream = downloader.GetStream(uri, null))
                    {
                        if (stream == null)
                            failure = new FailReason(FailReason.FailType.IoError, null);
                        else
                        {
                            bitmap = BitmapFactory.DecodeStream(stream);
                            if (bitmap == null)
                                failure = new FailReason(FailReason.FailType.DecodingError, null);
                        }
                    }
                }
                catch (Exception e)
                {
                    failure = new FailReason(FailReason.FailType.IoError, e);
                }

                AndroidStandIn.Device.Post(() =>
                {
                    object current;
                    bool stillWanted;
                    lock (lastLoad)
                        stillWanted = lastLoad.TryGetValue(imageView, out current) && current == token;
                    if (!stillWanted)
                    {
                        listener?.OnLoadingCancelled(uri, imageView);
                        return;
                    }
                    if (failure != null)
                    {
                        imageView.SetImageBitmap(null);
                        listener?.OnLoadingFailed(uri, imageView, failure);
                    }
                    else
                    {
                        imageView.SetImageBitmap(bitmap);
                        listener?.OnLoadingComplete(uri, imageView, bitmap);
                    }
                });
            });
        }
    }

    public class ImageLoaderConfiguration : Java.Lang.Object
    {
        internal IImageDownloader Downloader;
        internal DisplayImageOptions DefaultOptions;
        internal int FileCount;
        internal int Priority;

        ImageLoaderConfiguration()
        {
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly ImageLoaderConfiguration result = new ImageLoaderConfiguration();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder DiskCacheFileCount(int maxFileCount)
            {
                result.FileCount = maxFileCount;
                return this;
            }

            public Builder ImageDownloader(IImageDownloader imageDownloader)
            {
                result.Downloader = imageDownloader;
                return this;
            }

            public Builder ThreadPriority(int threadPriority)
            {
                result.Priority = threadPriority;
                return this;
            }

            public Builder DefaultDisplayImageOptions(DisplayImageOptions defaultDisplayImageOptions)
            {
                result.DefaultOptions = defaultDisplayImageOptions;
                return this;
            }

            public ImageLoaderConfiguration Build()
            {
                if (result.Downloader == null)
                    result.Downloader = new BaseImageDownloader(context);
                if (result.DefaultOptions == null)
                    result.DefaultOptions = new DisplayImageOptions.Builder().Build();
                return result;
            }
        }
    }

    public class DisplayImageOptions : Java.Lang.Object
    {
        internal bool OnDisk;
        internal bool ExifParams;
        internal Assist.ImageScaleType ScaleType = Assist.ImageScaleType.InSamplePowerOf2;
        internal Bitmap.Config Config = Bitmap.Config.Argb8888;

        DisplayImageOptions()
        {
        }

        public class Builder : Java.Lang.Object
        {
            readonly DisplayImageOptions result = new DisplayImageOptions();

            public Builder()
            {
            }

            public Builder CacheOnDisk(bool cacheOnDisk)
            {
                result.OnDisk = cacheOnDisk;
                return this;
            }

            public Builder ImageScaleType(Assist.ImageScaleType imageScaleType)
            {
                result.ScaleType = imageScaleType;
                return this;
            }

            public Builder ConsiderExifParams(bool considerExifParams)
            {
                result.ExifParams = considerExifParams;
                return this;
            }

            public Builder BitmapConfig(Bitmap.Config bitmapConfig)
            {
                result.Config = bitmapConfig;
                return this;
            }

            public DisplayImageOptions Build()
            {
                return result;
            }
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Assist
{
    public enum ImageScaleType
    {
        None,
        NoneSafe,
        InSamplePowerOf2,
        InSampleInt,
        Exactly,
        ExactlyStretched
    }

    public class FailReason : Java.Lang.Object
    {
        public enum FailType
        {
            IoError,
            DecodingError,
            NetworkDenied,
            OutOfMemory,
            Unknown
        }

        public FailReason(FailType type, Exception cause)
        {
            Type = type;
            Cause = cause;
        }

        public FailType Type { get; private set; }

        public Exception Cause { get; private set; }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Listener
{
    public interface IImageLoadingListener
    {
        void OnLoadingStarted(string imageUri, View view);
        void OnLoadingFailed(string imageUri, View view, FailReason failReason);
        void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage);
        void OnLoadingCancelled(string imageUri, View view);
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Download
{
    public interface IImageDownloader
    {
        Stream GetStream(string imageUri, Java.Lang.Object extra);
    }

    /// <summary>
    /// http(s) goes to GetStreamFromNetwork (which apps override), file:// and FileProvider
    /// content:// URIs are opened as files.
    /// </summary>
    public class BaseImageDownloader : Java.Lang.Object, IImageDownloader
    {
        protected readonly Context Context;

        public BaseImageDownloader(Context context)
        {
            Context = context;
        }

        public virtual Stream GetStream(string imageUri, Java.Lang.Object extra)
        {
            var scheme = imageUri.Split(new[] { ':' }, 2)[0].ToLowerInvariant();
            switch (scheme)
            {
                case "http":
                case "https":
                    return GetStreamFromNetwork(imageUri, extra);
                case "file":
                case "content":
                    return new ContentResolver().OpenInputStream(Android.Net.Uri.Parse(imageUri));
                default:
                    throw new NotSupportedException("UIL doesn't support scheme(protocol) by default [" + imageUri + "]");
            }
        }

        protected virtual Stream GetStreamFromNetwork(string imageUri, Java.Lang.Object extra)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                var response = client.GetAsync(imageUri).Result;
                response.EnsureSuccessStatusCode();
                var buffer = new MemoryStream(response.Content.ReadAsByteArrayAsync().Result);
                return buffer;
            }
        }
    }
}
