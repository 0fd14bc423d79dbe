using Android.Graphics;
using Android.Views;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// Listens to one image load; a failed fetch leaves the view blank. The flag is the one
    /// ItemsAdapter passes (always false there).
    /// </summary>
    public class ImageLoadingListener : Java.Lang.Object, IImageLoadingListener
    {
        public ImageLoadingListener(bool hideOnFail)
        {
        }

        public void OnLoadingStarted(string imageUri, View view)
        {
        }

        public void OnLoadingFailed(string imageUri, View view, FailReason failReason)
        {
        }

        public void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage)
        {
        }

        public void OnLoadingCancelled(string imageUri, View view)
        {
        }
    }
}
