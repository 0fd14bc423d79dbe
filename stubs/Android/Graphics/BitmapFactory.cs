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

        public static Bitmap DecodeFile(string pathName)
        {
            return DecodeFile(pathName, null);
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(pathName);
            }
            catch (Exception)
            {
                return null;
            }
            return BmpCodec.Read(data, opts == null ? 1 : opts.InSampleSize);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null)
                return null;
            try
            {
                var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                return BmpCodec.Read(buffer.ToArray(), 1);
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
