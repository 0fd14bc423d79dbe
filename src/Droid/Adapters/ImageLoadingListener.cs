using Android.Graphics;
using Android.Views;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// Listens to one image load: when asked, the view is hidden if the fetch fails (otherwise
    /// it stays blank).
    /// </summary>
    public class ImageLoadingListener : Java.Lang.Object, IImageLoadingListener
    {
        bool hideOnFail;

        public ImageLoadingListener(bool hideOnFail)
        {
            this.hideOnFail = hideOnFail;
        }

        public void OnLoadingStarted(string imageUri, View view)
        {
        }

        public void OnLoadingFailed(string imageUri, View view, FailReason failReason)
        {
            if (hideOnFail && view != null)
                view.Visibility = ViewStates.Gone;
        }

        public void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage)
        {
        }

        public void OnLoadingCancelled(string imageUri, View view)
        {
        }
    }
}
