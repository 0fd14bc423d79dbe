// Stand-in for PhotoView (Com.Github.Chrisbanes.Photoview): a zoomable ImageView; here a plain ImageView.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.Github.Chrisbanes.Photoview
{
    public class PhotoView : ImageView
    {
        public PhotoView(Context context, IAttributeSet attr) : base(context, attr) { }
    }
}
