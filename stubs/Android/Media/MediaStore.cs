// Stand-in for Android.Provider.MediaStore (Mono.Android): the gallery is the folder <DataDir>/media, picture n at content://media/external/images/media/n.
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                /// <summary>
                /// Title and description are ignored in this stub, whereas Android stores them with
                /// the picture.
                /// </summary>
                public static string InsertImage(ContentResolver cr, Bitmap source, string title, string description)
                    => Insert(stream => source.Compress(Bitmap.CompressFormat.Jpeg, 100, stream)).ToString();

                // A new picture of the gallery, numbered after the last one.
                internal static Android.Net.Uri Insert(Action<Stream> write)
                {
                    var folder = AndroidStandIn.Device.Folder("media").AbsolutePath;
                    int n = Directory.GetFiles(folder).Select(f => int.TryParse(System.IO.Path.GetFileName(f), out int i) ? i : 0).DefaultIfEmpty().Max() + 1;
                    using (var stream = File.Create(System.IO.Path.Combine(folder, n.ToString())))
                        write(stream);
                    return Android.Net.Uri.Parse(ExternalContentUri + "/" + n);
                }

                internal static string FileOf(Android.Net.Uri uri) => uri.ToString().StartsWith(ExternalContentUri + "/")
                    ? System.IO.Path.Combine(AndroidStandIn.Device.Folder("media").AbsolutePath, uri.Path.Substring(uri.Path.LastIndexOf('/') + 1)) : null;

                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    using (var stream = cr.OpenInputStream(url))
                        return BitmapFactory.DecodeStream(stream);
                }
            }
        }
    }
}
