/*
 * Produces label bitmaps and processes photo bitmaps. It covers QR codes stacked with text strips,
 * downscaling to fit 1280x720, rotation, EXIF orientation lookup and insertion into the MediaStore
 * gallery. ResizeBitmap and RotateImage recycle the input bitmap when they return a different one,
 * and ConcatenateBitmaps disposes both inputs, so callers hold on only to what is returned. No
 * state is kept between calls.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using System;
using System.Net.Http;
using ZXing.Common;

namespace Zenbedex.Droid.Others
{
    public class BitmapHelper
    {
        public static Bitmap GenerateQRCode(string qrCode, int width = 270, int height = 270)
        {
            // The encoding options fix the output at 270 by 270 pixels, and Write renders the
            // string into an Android bitmap.
            ZXing.Mobile.BarcodeWriter writer = new ZXing.Mobile.BarcodeWriter();
            writer.Format = ZXing.BarcodeFormat.QR_CODE;
            writer.Options = new EncodingOptions
            {
                Width = 270,
                Height = 270
            };
            return writer.Write(qrCode);
        }

        public static Bitmap TextToBitmap(String text, int customWidth)
        {
            Paint textPaint = new Paint(PaintFlags.AntiAlias);
            textPaint.TextSize = 11;
            textPaint.FakeBoldText = true;
            textPaint.Color = Color.Black;
            textPaint.AntiAlias = true;
            textPaint.TextAlign = Paint.Align.Center;
            // Negating the negative ascent gives the baseline's distance from the top; adding the
            // descent and 0.5, then truncating, rounds the height to whole pixels.
            float baseline = -textPaint.Ascent(); 
            int height = (int)(baseline + textPaint.Descent() + 0.5f);
            Bitmap image = Bitmap.CreateBitmap(customWidth, height, Bitmap.Config.Argb8888);
            int bitmapHeight = image.Height;

            Canvas canvas = new Canvas(image);
            // The bitmap starts transparent, so it is painted white first; centred text wider than
            // customWidth is clipped on both sides.
            canvas.DrawRect(new Rect(0, 0, customWidth, bitmapHeight), new Paint { Color = Color.White });
            canvas.DrawText(text, image.Width / 2, baseline, textPaint);

            image = Bitmap.CreateScaledBitmap(image, customWidth, bitmapHeight, true);
            return image;
        }

        public static Bitmap CreateLabel(string code, string date = null, string extraText = null)
        {
            var qrImage = GenerateQRCode(code);

            // If the date or extraText is null or empty, the label is just the QR code.
            if (string.IsNullOrEmpty(extraText) || string.IsNullOrEmpty(date))
                return qrImage;

            // Each text strip takes the width of the bitmap it is stacked with, so no part is
            // cropped: 270 wide throughout, with the height growing by each strip.
            Bitmap b1 = ConcatenateBitmaps(TextToBitmap(date, qrImage.Width), qrImage);

            return ConcatenateBitmaps(b1, TextToBitmap(extraText, b1.Width));
        }

        private static Bitmap ConcatenateBitmaps(Bitmap b1, Bitmap b2)
        {
            // The width comes from b1 alone, so any part of b2 wider than b1 is lost.
            var maxWidth = b1.Width;
            int bitmapHeight = b1.Height + b2.Height;

            Bitmap QRCodeBitmap = Bitmap.CreateBitmap(maxWidth, bitmapHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(QRCodeBitmap);
            canvas.DrawBitmap(b1, 0f, 0f, null);
            canvas.DrawBitmap(b2, 0f, b1.Height, null);

            // Both inputs are disposed, so a caller must use only the returned bitmap afterwards.
            b1.Dispose();
            b2.Dispose();

            return QRCodeBitmap;
        }

        /// <summary>
        /// Returns the input unchanged when it fits within 1280x720. Otherwise the input is
        /// recycled and a new bitmap, scaled down to fit within 1280x720, is returned.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap bitmap)
        {
            int maxWidth = 1280;
            int maxHeight = 720;
            Bitmap result = null;
            if (bitmap.Width > maxWidth || bitmap.Height > maxHeight)
            {
                // Cross-multiplying compares the aspect ratio with 16:9 without division;
                // 1920x1080 ties and scales to 1280x720.
                if (bitmap.Height * maxWidth >= bitmap.Width * maxHeight)
                {
                    // An image no wider than 16:9 is scaled to 720 high with its aspect ratio
                    // kept: 4000x3000 becomes 960x720.
                    int newWidth = bitmap.Width * maxHeight / bitmap.Height;
                    result = Bitmap.CreateScaledBitmap(bitmap, newWidth, maxHeight, false);
                }
                else
                {
                    // A wider image is scaled to 1280 wide with its aspect ratio kept: 4000x1000
                    // becomes 1280x320.
                    int newHeight = bitmap.Height * maxWidth / bitmap.Width;
                    result = Bitmap.CreateScaledBitmap(bitmap, maxWidth, newHeight, false);
                }
            }
            else
            {
                return bitmap;
            }
            // The input is recycled on every scaling path, so its pixels are no longer usable once
            // this returns.
            bitmap.Recycle();
            return result;
        }

        public static Bitmap RotateImage(Bitmap source, float angle)
        {
            Matrix matrix = new Matrix();
            matrix.PostRotate(angle);
            // When rotated by 90 or 270 degrees, the result's width and height swap.
            var res = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
            // Recycling is skipped when the call returns the source object itself, so the returned
            // bitmap stays valid.
            if (res != source)
                source.Recycle();
            return res;
        }

        public static Android.Net.Uri GetImageUri(Android.Content.Context inContext, Android.Graphics.Bitmap inImage)
        {
            // The bitmap is added to the shared gallery with the title "Title", and the returned
            // uri string is parsed back into a Uri.
            return Android.Net.Uri.Parse(Android.Provider.MediaStore.Images.Media.InsertImage(inContext.ContentResolver, inImage, "Title", null));
        }

        public static int GetImageOrientationDegrees(String filePath)
        {
            int imageOrientation = 0;
            // A missing tag reads as Normal; Normal, and any orientation without a case below,
            // returns 0.
            var orientation = (new ExifInterface(filePath)).GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
            switch (orientation)
            {
                case (int)Android.Media.Orientation.FlipVertical:
                    imageOrientation = 180;
                    break;
                case (int)Android.Media.Orientation.Rotate180:
                    imageOrientation = 180;
                    break;
                case (int)Android.Media.Orientation.Rotate90:
                    imageOrientation = 90;
                    break;
                case (int)Android.Media.Orientation.Rotate270:
                    imageOrientation = 270;
                    break;
                case (int)Android.Media.Orientation.Tranpose:
                    imageOrientation = 90;
                    break;
                case (int)Android.Media.Orientation.Transverse:
                    imageOrientation = -90;
                    break;
            }
            return imageOrientation;
        }
    }
}
