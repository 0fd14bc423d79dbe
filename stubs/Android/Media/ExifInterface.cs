// Stand-in for Android.Media.ExifInterface (Mono.Android): BMP pictures carry no EXIF, so every tag reads its default.
namespace Android.Media
{
    public enum Orientation
    {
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

        public ExifInterface(string filename) { }

        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;
    }
}
