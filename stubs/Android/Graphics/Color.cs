// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB colour value.
namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b)
        {
            argb = unchecked((int)0xff000000) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public static Color Black => new Color(unchecked((int)0xff000000));

        public static Color White => new Color(-1);

        public int ToArgb() => argb;
    }
}
