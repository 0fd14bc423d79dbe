// Stand-in for Android.Graphics Matrix, Paint, Canvas, Rect (Mono.Android): Canvas fills and copies pixels, draws no text.
using System;

namespace Android.Graphics
{
    public class Matrix : Java.Lang.Object
    {
        float degrees;

        public Matrix()
        {
        }

        public bool PostRotate(float degrees)
        {
            this.degrees += degrees;
            return true;
        }

        /// <summary>
        /// The rotation in clockwise quarter turns (0..3), rounded to the nearest multiple of 90.
        /// </summary>
        internal int QuarterTurns
        {
            get
            {
                int turns = (int)Math.Round(degrees / 90.0) % 4;
                return turns < 0 ? turns + 4 : turns;
            }
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4
    }

    public class Paint : Java.Lang.Object
    {
        public enum Align
        {
            Left,
            Center,
            Right
        }

        public Paint()
        {
            TextSize = 12;
            Color = Color.Black;
        }

        public Paint(PaintFlags flags) : this()
        {
            AntiAlias = (flags & PaintFlags.AntiAlias) != 0;
        }

        public float TextSize { get; set; }

        public bool FakeBoldText { get; set; }

        public Color Color { get; set; }

        public bool AntiAlias { get; set; }

        public Align TextAlign { get; set; }

        /// <summary>
        /// Above the baseline (negative), in proportion to TextSize as a common sans font.
        /// </summary>
        public float Ascent()
        {
            return -0.927734375f * TextSize;
        }

        public float Descent()
        {
            return 0.244140625f * TextSize;
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width()
        {
            return Right - Left;
        }

        public int Height()
        {
            return Bottom - Top;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap bitmap;

        public Canvas(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public void DrawRect(Rect r, Paint paint)
        {
            int color = paint.Color.ToArgb();
            int x0 = Math.Max(0, r.Left), y0 = Math.Max(0, r.Top);
            int x1 = Math.Min(bitmap.Width, r.Right), y1 = Math.Min(bitmap.Height, r.Bottom);
            for (int y = y0; y < y1; y++)
                for (int x = x0; x < x1; x++)
                    bitmap.Pixels[y * bitmap.Width + x] = color;
        }

        /// <summary>
        /// Copies the pixels (fully transparent ones are skipped), clipped to this bitmap.
        /// </summary>
        public void DrawBitmap(Bitmap source, float left, float top, Paint paint)
        {
            int ox = (int)Math.Round(left), oy = (int)Math.Round(top);
            for (int sy = 0; sy < source.Height; sy++)
            {
                int y = oy + sy;
                if (y < 0 || y >= bitmap.Height)
                    continue;
                for (int sx = 0; sx < source.Width; sx++)
                {
                    int x = ox + sx;
                    if (x < 0 || x >= bitmap.Width)
                        continue;
                    int p = source.Pixels[sy * source.Width + sx];
                    if ((p >> 24) != 0)
                        bitmap.Pixels[y * bitmap.Width + x] = p;
                }
            }
        }

        /// <summary>
        /// There is no font renderer here: text draws nothing.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// The resource name it came from (the device prints it).
        /// </summary>
        public string Name { get; set; }
    }
}
