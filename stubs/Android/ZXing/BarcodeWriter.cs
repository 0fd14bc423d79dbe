// Stand-in for ZXing.Net.Mobile's Android BarcodeWriter (ZXing.Mobile): ZXing.Net's encoder drawn into an Android Bitmap.
using System;
using Android.Graphics;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class BarcodeWriter : ZXing.BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }

    /// <summary>
    /// One pixel per module of the BitMatrix: set modules black, the rest white.
    /// </summary>
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int width = matrix.Width, height = matrix.Height;
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            int black = Color.Black.ToArgb(), white = Color.White.ToArgb();
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.Pixels[y * width + x] = matrix[x, y] ? black : white;
            return bitmap;
        }
    }
}
