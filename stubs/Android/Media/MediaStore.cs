// Stand-in for Android.Provider.MediaStore (Mono.Android): the gallery is the folder <DataDir>/media.
using System;
using System.IO;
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
                public static Android.Net.Uri ExternalContentUri
                {
                    get { return Android.Net.Uri.Parse("content://media/external/images/media"); }
                }

                /// <summary>
                /// Saves the picture (BMP) in the device's media folder and returns its file:// URI.
                /// </summary>
                public static string InsertImage(ContentResolver cr, Bitmap source, string title, string description)
                {
                    if (source == null)
                        return null;
                    string dir = System.IO.Path.Combine(AndroidStandIn.Device.DataDir, "media");
                    Directory.CreateDirectory(dir);
                    string name = (string.IsNullOrEmpty(title) ? "image" : title) + "_" + Guid.NewGuid().ToString("N") + ".bmp";
                    var file = new Java.IO.File(System.IO.Path.Combine(dir, name));
                    using (var stream = File.Create(file.AbsolutePath))
                        source.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                    return Android.Net.Uri.FromFile(file).ToString();
                }

                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    using (var stream = cr.OpenInputStream(url))
                        return BitmapFactory.DecodeStream(stream);
                }
            }
        }
    }
}
