// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB colour value.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public static Color Black
        {
            get { return new Color(unchecked((int)0xff000000)); }
        }

        public static Color White
        {
            get { return new Color(unchecked((int)0xffffffff)); }
        }

        public byte A
        {
            get { return (byte)(argb >> 24); }
        }

        public byte R
        {
            get { return (byte)(argb >> 16); }
        }

        public byte G
        {
            get { return (byte)(argb >> 8); }
        }

        public byte B
        {
            get { return (byte)argb; }
        }

        public int ToArgb()
        {
            return argb;
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }

        public override string ToString()
        {
            return "#" + ((uint)argb).ToString("x8");
        }
    }
}
