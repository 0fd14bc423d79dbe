// Stand-in for ZXing.Net.Mobile's Android BarcodeWriter (ZXing.Mobile): ZXing.Net's encoder drawn into an Android Bitmap.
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

        // One pixel per module.
        sealed class BitmapRenderer : IBarcodeRenderer<Bitmap>
        {
            public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

            public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
            {
                var bitmap = Bitmap.CreateBitmap(matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        bitmap.SetPixel(x, y, (matrix[x, y] ? Color.Black : Color.White).ToArgb());
                return bitmap;
            }
        }
    }
}
