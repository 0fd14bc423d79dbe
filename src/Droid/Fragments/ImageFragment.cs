/*
 * One image page that loads its image by URL through the shared image loader. Init packs the whole
 * image list into the fragment's arguments, so the page can open the image viewer with every image
 * and its own index. The tap handler is attached only when the "opensViewer" flag is 1.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;

namespace Zenbedex.Droid.Fragments
{
    /// <summary>
    /// One page of ImagesAdapter: the image at "currentIndex" of the "uri0".."uriN" arguments.
    /// </summary>
    public class ImageFragment : Fragment
    {
        /// <summary>
        /// Arguments use "count", "uri0".."uriN-1", "currentIndex" and "opensViewer" (1 or 0).
        /// Example: three images at index 1 give count 3, uri0..uri2 and currentIndex 1.
        /// </summary>
        public static ImageFragment Init(List<string> images, int index, bool opensViewer)
        {
            var args = new Bundle();
            args.PutInt("count", images.Count);
            for (int i = 0; i < images.Count; i++)
                args.PutString("uri" + i, images[i]);
            args.PutInt("currentIndex", index);
            args.PutInt("opensViewer", opensViewer ? 1 : 0);
            return new ImageFragment { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_image, container, false);
            var imgImage = view.FindViewById<ImageView>(Resource.Id.imgImage);
            int index = Arguments.GetInt("currentIndex");
            // The stored URL is passed through GetSecureUrl before it is displayed.
            ImageLoader.Instance.DisplayImage(ZenbedexAppCenter.GetSecureUrl(Arguments.GetString("uri" + index)), imgImage);

            if (Arguments.GetInt("opensViewer") == 1)
            {
                imgImage.Click += (sender, e) =>
                {
                    var intent = new Intent(Activity, typeof(ImageDetailActivity));
                    int count = Arguments.GetInt("count");
                    // The extras reuse the argument keys, so the viewer reads the same uri0.. and
                    // currentIndex layout.
                    for (int i = 0; i < count; i++)
                        intent.PutExtra("uri" + i, Arguments.GetString("uri" + i));
                    intent.PutExtra("currentIndex", index);
                    Activity.StartActivity(intent);
                };
            }
            return view;
        }
    }
}
