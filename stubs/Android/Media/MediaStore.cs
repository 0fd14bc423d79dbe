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
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                public static string InsertImage(ContentResolver cr, Bitmap source, string title, string description)
                {
                    var file = new Java.IO.File(AndroidStandIn.Device.Folder("media"), title + "_" + Guid.NewGuid().ToString("N") + ".bmp");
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
