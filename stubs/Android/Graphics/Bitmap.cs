// Stand-in for Android.Graphics.Bitmap (Mono.Android): ARGB pixels in memory, saved as 24-bit BMP.
using System.IO;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public enum Config
        {
            Rgb565,
            Argb8888
        }

        public enum CompressFormat
        {
            Jpeg
        }

        internal readonly int[] Pixels;

        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new int[width * height];
        }

        public int Width { get; }

        public int Height { get; }

        public int GetPixel(int x, int y) => Pixels[y * Width + x];

        public void SetPixel(int x, int y, int color) => Pixels[y * Width + x] = color;

        /// <summary>
        /// Does nothing here: the bitmap stays usable, unlike Android, where a recycled bitmap's
        /// pixels are freed.
        /// </summary>
        public void Recycle() { }

        /// <summary>
        /// The config is ignored, so every bitmap holds 32-bit ARGB ints, even with Rgb565.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        // Only rotations by multiples of 90 degrees are applied; the whole source unturned is the source itself.
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            int turns = m == null ? 0 : m.QuarterTurns;
            if (turns == 0 && x == 0 && y == 0 && width == source.Width && height == source.Height)
                return source;
            var result = turns % 2 == 1 ? new Bitmap(height, width) : new Bitmap(width, height);
            for (int sy = 0; sy < height; sy++)
                for (int sx = 0; sx < width; sx++)
                {
                    int dx = turns == 1 ? height - 1 - sy : turns == 2 ? width - 1 - sx : turns == 3 ? sy : sx;
                    int dy = turns == 1 ? sx : turns == 2 ? height - 1 - sy : turns == 3 ? width - 1 - sx : sy;
                    result.Pixels[dy * result.Width + dx] = source.Pixels[(y + sy) * source.Width + x + sx];
                }
            return result;
        }

        // Nearest-neighbour; the same size gives the source itself.
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth == src.Width && dstHeight == src.Height)
                return src;
            var result = new Bitmap(dstWidth, dstHeight);
            for (int y = 0; y < dstHeight; y++)
                for (int x = 0; x < dstWidth; x++)
                    result.Pixels[y * dstWidth + x] = src.Pixels[(int)((long)y * src.Height / dstHeight) * src.Width + (int)((long)x * src.Width / dstWidth)];
            return result;
        }

        // A 24-bit BMP whatever format is asked; the stream is flushed, not closed.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // The quality argument is ignored as well as the format.
            BmpCodec.Write(this, stream);
            stream.Flush();
            return true;
        }
    }
}
