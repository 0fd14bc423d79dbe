// Stand-in for Android.Graphics Matrix, Paint, Canvas, Rect (Mono.Android): Canvas fills and copies pixels, draws no text.
using System;

namespace Android.Graphics
{
    public class Matrix : Java.Lang.Object
    {
        float degrees;

        public bool PostRotate(float degrees)
        {
            this.degrees += degrees;
            return true;
        }

        // Clockwise quarter turns (0..3), rounded to the nearest.
        internal int QuarterTurns => ((int)Math.Round(degrees / 90.0) % 4 + 4) % 4;
    }

    public enum PaintFlags
    {
        AntiAlias = 1,
    }

    public class Paint : Java.Lang.Object
    {
        public enum Align
        {
            Center = 1,
        }

        public Paint() { }

        /// <summary>
        /// The flags are ignored, so AntiAlias stays false even when PaintFlags.AntiAlias is
        /// passed, unlike Android.
        /// </summary>
        public Paint(PaintFlags flags) { }

        public float TextSize { get; set; } = 12;

        public bool FakeBoldText { get; set; }

        public Color Color { get; set; } = Color.Black;

        public bool AntiAlias { get; set; }

        public Align TextAlign { get; set; }

        // As a common sans font.
        public float Ascent() => -0.927734375f * TextSize;

        public float Descent() => 0.244140625f * TextSize;
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        internal readonly int Left, Top, Right, Bottom;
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
            for (int y = Math.Max(0, r.Top); y < Math.Min(bitmap.Height, r.Bottom); y++)
                for (int x = Math.Max(0, r.Left); x < Math.Min(bitmap.Width, r.Right); x++)
                    bitmap.Pixels[y * bitmap.Width + x] = paint.Color.ToArgb();
        }

        // Fully transparent pixels are skipped.
        public void DrawBitmap(Bitmap source, float left, float top, Paint paint)
        {
            int ox = (int)Math.Round(left), oy = (int)Math.Round(top);
            for (int sy = 0; sy < source.Height; sy++)
                for (int sx = 0; sx < source.Width; sx++)
                {
                    int x = ox + sx, y = oy + sy, p = source.Pixels[sy * source.Width + sx];
                    // A source pixel overwrites the target with no blending, and only alpha 0 is
                    // skipped, whereas Android blends partly transparent pixels.
                    if (x >= 0 && y >= 0 && x < bitmap.Width && y < bitmap.Height && (p >> 24) != 0)
                        bitmap.Pixels[y * bitmap.Width + x] = p;
                }
        }

        // No font renderer: text draws nothing.
        public void DrawText(string text, float x, float y, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        // The resource name (the device prints it).
        internal string Name;
    }
}
