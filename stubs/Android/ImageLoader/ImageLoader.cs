// Stand-in for Universal Image Loader (Com.Nostra13.Universalimageloader): fetches through the configured downloader on the thread pool, shows the BMP-decoded picture.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidStandIn;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Download;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace Com.Nostra13.Universalimageloader.Core
{
    /// <summary>
    /// Each picture is fetched afresh through the configured downloader, with no memory or disk
    /// cache, and the DisplayImageOptions are ignored, where UIL caches pictures and applies the
    /// options. Without Init the downloader is null, so every load fails quietly in the catch,
    /// where UIL throws IllegalStateException.
    /// </summary>
    public class ImageLoader : Java.Lang.Object
    {
        IImageDownloader downloader;
        // The last load asked for each view: an older load that finishes later is cancelled.
        readonly ConditionalWeakTable<ImageView, object> lastLoad = new();

        public static ImageLoader Instance { get; } = new();

        // The first configuration stays, as in UIL.
        public void Init(ImageLoaderConfiguration configuration) => downloader = downloader ?? configuration.Downloader;

        public void DisplayImage(string uri, ImageView imageView) => DisplayImage(uri, imageView, null, null);

        // Fetched and decoded on the thread pool, set on the UI loop; a failure (or no uri) leaves the view blank.
        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options, IImageLoadingListener listener)
        {
            var token = new object();
            lastLoad.AddOrUpdate(imageView, token);
            listener?.OnLoadingStarted(uri, imageView);
            if (string.IsNullOrEmpty(uri))
            {
                imageView.SetImageBitmap(null);
                listener?.OnLoadingComplete(uri, imageView, null);
                return;
            }
            ThreadPool.QueueUserWorkItem(o =>
            {
                Bitmap bitmap = null;
                try
                {
                    using (var stream = downloader.GetStream(uri, null))
                        bitmap = stream == null ? null : BitmapFactory.DecodeStream(stream);
                }
                catch (Exception) { }
                Device.Post(() =>
                {
                    if (!lastLoad.TryGetValue(imageView, out object current) || current != token)
                        listener?.OnLoadingCancelled(uri, imageView);
                    else
                    {
                        imageView.SetImageBitmap(bitmap);
                        if (bitmap == null)
                            listener?.OnLoadingFailed(uri, imageView, new FailReason());
                        else
                            listener?.OnLoadingComplete(uri, imageView, bitmap);
                    }
                });
            });
        }
    }

    public class ImageLoaderConfiguration : Java.Lang.Object
    {
        internal IImageDownloader Downloader;

        ImageLoaderConfiguration() { }

        public class Builder : Java.Lang.Object
        {
            readonly ImageLoaderConfiguration result = new();

            public Builder(Context context) { }

            /// <summary>
            /// Only the downloader is kept: this setting, ThreadPriority and
            /// DefaultDisplayImageOptions are dropped here, while UIL applies each of them to its
            /// configuration.
            /// </summary>
            public Builder DiskCacheFileCount(int maxFileCount) => this;

            public Builder ImageDownloader(IImageDownloader imageDownloader) => this.Also(() => result.Downloader = imageDownloader);

            public Builder ThreadPriority(int threadPriority) => this;

            public Builder DefaultDisplayImageOptions(DisplayImageOptions defaultDisplayImageOptions) => this;

            public ImageLoaderConfiguration Build() => result;
        }
    }

    public class DisplayImageOptions : Java.Lang.Object
    {
        DisplayImageOptions() { }

        public class Builder : Java.Lang.Object
        {
            public Builder CacheOnDisk(bool cacheOnDisk) => this;

            public Builder ImageScaleType(Assist.ImageScaleType imageScaleType) => this;

            public Builder ConsiderExifParams(bool considerExifParams) => this;

            public Builder BitmapConfig(Bitmap.Config bitmapConfig) => this;

            public DisplayImageOptions Build() => new DisplayImageOptions();
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Assist
{
    public enum ImageScaleType
    {
        Exactly = 4,
    }

    public class FailReason : Java.Lang.Object
    {
        internal FailReason() { }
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

    // http(s) goes to GetStreamFromNetwork (which apps override); file:// and content:// URIs are opened as files.
    public class BaseImageDownloader : Java.Lang.Object, IImageDownloader
    {
        public BaseImageDownloader(Context context) { }

        public Stream GetStream(string imageUri, Java.Lang.Object extra) => imageUri.StartsWith("http", StringComparison.OrdinalIgnoreCase)
            ? GetStreamFromNetwork(imageUri, extra) : new ContentResolver().OpenInputStream(Android.Net.Uri.Parse(imageUri));

        /// <summary>
        /// Returns null, so an http load fails unless a subclass overrides this, where UIL's
        /// BaseImageDownloader opens an HTTP connection.
        /// </summary>
        protected virtual Stream GetStreamFromNetwork(string imageUri, Java.Lang.Object extra) => null;
    }
}
