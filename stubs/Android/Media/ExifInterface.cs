// Stand-in for Android.Media.ExifInterface (Mono.Android): BMP pictures carry no EXIF, so every tag reads its default.
using System;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        Rotate180 = 3,
        FlipVertical = 4,
        Tranpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly string filename;

        public ExifInterface(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException(nameof(filename));
            this.filename = filename;
        }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            return defaultValue;
        }
    }
}
