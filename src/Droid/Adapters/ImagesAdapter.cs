using System.Collections.Generic;
using Android.App;
using Android.Support.V13.App;
using Zenbedex.Droid.Fragments;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// Pages an item's images, one ImageFragment each. Unless the pager is already full screen, a
    /// tap on a page opens the image viewer on that image.
    /// </summary>
    public class ImagesAdapter : FragmentStatePagerAdapter
    {
        List<string> images;
        bool fullScreen;

        public ImagesAdapter(FragmentManager fm, List<string> images, bool fullScreen) : base(fm)
        {
            this.images = images;
            this.fullScreen = fullScreen;
        }

        public override int Count
        {
            get { return images.Count; }
        }

        public override Fragment GetItem(int position)
        {
            return ImageFragment.Init(images, position, !fullScreen);
        }
    }
}
