/*
 * Backs a ViewPager of image addresses. InstantiateItem inflates one PhotoView per position,
 * starts an asynchronous load of the address into it and adds it to the container, and DestroyItem
 * removes it again. The view itself is the page key, which is why IsViewFromObject compares by
 * identity.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Com.Github.Chrisbanes.Photoview;
using Com.Nostra13.Universalimageloader.Core;

namespace Zenbedex.Droid
{
    /// <summary>
    /// Pages the images of the viewer, each in a full-screen zoomable PhotoView.
    /// </summary>
    public class ImageDetailPagerAdapter : PagerAdapter
    {
        Context context;
        List<string> images;

        public ImageDetailPagerAdapter(Context context, List<string> images)
        {
            this.context = context;
            this.images = images;
        }

        public override int Count
        {
            get { return images.Count; }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var photo = (PhotoView)LayoutInflater.From(context).Inflate(Resource.Layout.image_detail_page, container, false);
            // Each stored address is passed through GetSecureUrl before the image loader fetches
            // it.
            ImageLoader.Instance.DisplayImage(ZenbedexAppCenter.GetSecureUrl(images[position]), photo);
            container.AddView(photo);
            return photo;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
            container.RemoveView((View)obj);
        }
    }
}
