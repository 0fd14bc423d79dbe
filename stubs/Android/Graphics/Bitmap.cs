// Stand-in for Android.Graphics.Bitmap (Mono.Android): ARGB pixels in memory, saved as 24-bit BMP.
using System;
using System.IO;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public enum Config
        {
            Alpha8,
            Rgb565,
            Argb4444,
            Argb8888
        }

        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp
        }

        /// <summary>
        /// ARGB pixels, row by row from the top. Dispose leaves them (as Dispose of a Xamarin peer
        /// leaves the Java bitmap that a view shows).
        /// </summary>
        internal readonly int[] Pixels;

        internal Bitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("width and height must be > 0");
            Width = width;
            Height = height;
            BitmapConfig = config;
            Pixels = new int[width * height];
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool IsRecycled { get; private set; }

        internal Config BitmapConfig { get; private set; }

        public int GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height)
                throw new ArgumentException("x and y must be inside the bitmap");
            return Pixels[y * Width + x];
        }

        public void SetPixel(int x, int y, int color)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height)
                throw new ArgumentException("x and y must be inside the bitmap");
            Pixels[y * Width + x] = color;
        }

        public void Recycle()
        {
            IsRecycled = true;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, config);
        }

        /// <summary>
        /// The region (x, y, width, height) of source turned by the matrix; only rotations by
        /// multiples of 90 degrees are applied. The whole source with no rotation is the source.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
                throw new ArgumentException("the region must be inside the source bitmap");
            int turns = m == null ? 0 : m.QuarterTurns;
            if (turns == 0 && x == 0 && y == 0 && width == source.Width && height == source.Height)
                return source;

            bool swap = turns % 2 == 1;
            var result = new Bitmap(swap ? height : width, swap ? width : height, source.BitmapConfig);
            for (int sy = 0; sy < height; sy++)
            {
                for (int sx = 0; sx < width; sx++)
                {
                    int dx, dy;
                    switch (turns)
                    {
                        case 1: dx = height - 1 - sy; dy = sx; break;
                        case 2: dx = width - 1 - sx; dy = height - 1 - sy; break;
                        case 3: dx = sy; dy = width - 1 - sx; break;
                        default: dx = sx; dy = sy; break;
                    }
                    result.Pixels[dy * result.Width + dx] = source.Pixels[(y + sy) * source.Width + x + sx];
                }
            }
            return result;
        }

        /// <summary>
        /// Nearest-neighbour scaling; the same size gives the source itself.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth == src.Width && dstHeight == src.Height)
                return src;
            var result = new Bitmap(dstWidth, dstHeight, src.BitmapConfig);
            for (int y = 0; y < dstHeight; y++)
            {
                int sy = (int)((long)y * src.Height / dstHeight);
                for (int x = 0; x < dstWidth; x++)
                {
                    int sx = (int)((long)x * src.Width / dstWidth);
                    result.Pixels[y * dstWidth + x] = src.Pixels[sy * src.Width + sx];
                }
            }
            return result;
        }

        /// <summary>
        /// Writes a 24-bit BMP whatever format is asked (there is no JPEG/PNG codec here). The
        /// stream is flushed, not closed.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            if (IsRecycled)
                throw new InvalidOperationException("Can't compress a recycled bitmap");
            BmpCodec.Write(this, stream);
            stream.Flush();
            return true;
        }
    }
}
