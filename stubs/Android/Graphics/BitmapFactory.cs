// Stand-in for Android.Graphics.BitmapFactory (Mono.Android): decodes BMP; null for anything undecodable.
using System;
using System.IO;

namespace Android.Graphics
{
    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public int InSampleSize { get; set; }
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            try
            {
                return BmpCodec.Read(File.ReadAllBytes(pathName), opts == null ? 1 : opts.InSampleSize);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return BmpCodec.Read(buffer.ToArray(), 1);
        }
    }
}
