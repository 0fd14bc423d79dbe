/*
 * Builds label images and prepares photos. A label stacks a date strip, a QR code and a text
 * strip. Photos are downscaled to fit 1280x720, rotated by their EXIF orientation and stored where
 * a content uri can reach them. ResizeBitmap and RotateImage recycle the bitmap passed in whenever
 * they return a different one, and ConcatenateBitmaps disposes both of its inputs, so callers keep
 * only the bitmap returned. GetImageUri picks the MediaStore gallery or an app file exposed
 * through the FileProvider, depending on the Android version. The two static size bounds are the
 * only state the methods share.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Java.IO;
using System;
using System.IO;
using System.Linq;
using ZXing.Common;

namespace Zenbedex.Droid.Helpers
{
    class CameraBitmapHelper
    {
        /// <summary>
        /// Upper bounds read by ResizeBitmap; because they are static fields, every call shares
        /// them.
        /// </summary>
        private static int maxWidth = 1280;
        private static int maxHeight = 720;

        public static Bitmap GenerateQRCode(string qrCode, int width = 270, int height = 270)
        {
            // The encoding options set the output to 270 by 270 pixels, and Write renders the
            // encoded string straight into an Android bitmap.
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
            // Ascent is negative, so negating it gives the distance from the top edge to the
            // baseline; adding the descent and 0.5 before truncating rounds the strip height to
            // the nearest pixel.
            float baseline = -textPaint.Ascent();
            int height = (int)(baseline + textPaint.Descent() + 0.5f);
            Bitmap image = Bitmap.CreateBitmap(customWidth, height, Bitmap.Config.Argb8888);
            int bitmapHeight = image.Height;

            Canvas canvas = new Canvas(image);
            // A new ARGB bitmap starts transparent, so the strip is filled white before the black
            // text is drawn.
            canvas.DrawRect(new Rect(0, 0, customWidth, bitmapHeight), new Paint { Color = Color.White });
            // With centre alignment the x value marks the middle of the text, so text wider than
            // customWidth is cut off on both sides.
            canvas.DrawText(text, image.Width / 2, baseline, textPaint);

            image = Bitmap.CreateScaledBitmap(image, customWidth, bitmapHeight, true);
            return image;
        }

        public static Bitmap CreateLabel(string code, string date = null, string extraText = null)
        {
            var qrImage = GenerateQRCode(code);

            // A full label needs both date and extraText; if either is null or empty, only the
            // bare QR code is returned.
            if (string.IsNullOrEmpty(extraText) || string.IsNullOrEmpty(date))
                return qrImage;

            // The date strip is made as wide as the QR code, so the stacked result keeps that
            // width. A 270 wide QR code with strips h high becomes 270 wide and 270 plus 2h high.
            Bitmap b1 = ConcatenateBitmaps(TextToBitmap(date, qrImage.Width), qrImage);

            return ConcatenateBitmaps(b1, TextToBitmap(extraText, b1.Width));
        }

        private static Bitmap ConcatenateBitmaps(Bitmap b1, Bitmap b2)
        {
            // The output width comes from b1 alone, so a wider b2 is cropped on the right; the two
            // heights are added.
            var maxWidth = b1.Width;
            int bitmapHeight = b1.Height + b2.Height;

            Bitmap QRCodeBitmap = Bitmap.CreateBitmap(maxWidth, bitmapHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(QRCodeBitmap);
            canvas.DrawBitmap(b1, 0f, 0f, null);
            canvas.DrawBitmap(b2, 0f, b1.Height, null);

            // Both inputs are released here, so callers must not touch them afterwards;
            // CreateLabel passes in bitmaps it no longer needs.
            b1.Dispose();
            b2.Dispose();

            return QRCodeBitmap;
        }

        /// <summary>
        /// Scales a larger image down, its aspect ratio kept, to fit within 1280 wide and 720 high.
        /// If scaling fails, the original bitmap is returned unrecycled.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap bitmap)
        {
            try
            {
                Bitmap result = null;
                // An image at or under both bounds, such as exactly 1280x720, is returned as it
                // is, with no copy made.
                if (bitmap.Width > maxWidth || bitmap.Height > maxHeight)
                {
                    // Cross-multiplying compares height/width with 720/1280 without dividing; an
                    // exact 16:9 image such as 1920x1080 takes this branch and becomes 1280x720.
                    if (bitmap.Height * maxWidth >= bitmap.Width * maxHeight)
                    {
                        // Height bound example: 4000x3000 gives 4000 * 720 / 3000 = 960, so the
                        // result is 960x720.
                        int newWidth = bitmap.Width * maxHeight / bitmap.Height;
                        // Integer division truncates, so 4000x3001 gives a width of 959, not 960.
                        result = Bitmap.CreateScaledBitmap(bitmap, newWidth, maxHeight, false);
                    }
                    else
                    {
                        // Width bound example: 4000x1000 gives 1000 * 1280 / 4000 = 320, so the
                        // result is 1280x320.
                        int newHeight = bitmap.Height * maxWidth / bitmap.Width;
                        result = Bitmap.CreateScaledBitmap(bitmap, maxWidth, newHeight, false);
                    }
                }
                else
                {
                    return bitmap;
                }
                // The source is recycled only after the scaled copy exists, and only when it is a
                // different object, so the caller must switch to the returned bitmap.
                if (result != bitmap)
                    bitmap.Recycle();
                return result;
            }
            catch { }
            return bitmap;
        }

        public static Bitmap RotateImage(Bitmap source, float angle)
        {
            Matrix matrix = new Matrix();
            matrix.PostRotate(angle);
            // The rotated bitmap is sized to the rotated bounds, so turning it by 90 or 270
            // degrees swaps width and height; filtering smooths the resampled pixels.
            var bitmap = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
            // If the call hands back the source object itself, recycling is skipped so the result
            // stays usable.
            if (bitmap != source)
                source.Recycle();
            return bitmap;
        }

        /// <summary>
        /// On Android 9 and below, the bitmap goes into the MediaStore gallery. On newer versions,
        /// it is written as a JPEG to app-specific external storage and exposed through the
        /// FileProvider. Returns null when the image could not be stored.
        /// </summary>
        public static Android.Net.Uri GetImageUri(Android.Content.Context inContext, Android.Graphics.Bitmap inImage)
        {
            try
            {
                // InsertImage returns the new gallery entry's uri as a string, which is parsed
                // back into a Uri.
                if (Build.VERSION.SdkInt <= BuildVersionCodes.P)
                    return Android.Net.Uri.Parse(Android.Provider.MediaStore.Images.Media.InsertImage(inContext.ContentResolver, inImage, "Title", null));
                else
                {
                    // Last() takes the final entry of the app's external files directories, and a
                    // fresh GUID in the name stops each call from overwriting an earlier image.
                    var file = new Java.IO.File(inContext.GetExternalFilesDirs("files").Last(), $"Product_Image_test_{Guid.NewGuid()}.jpg");
                    // GetUriForFile throws unless a FileProvider with the package name plus
                    // ".provider" as its authority is declared and covers this directory; the
                    // outer catch then returns null.
                    var uri = Android.Support.V4.Content.FileProvider.GetUriForFile(inContext,
                    inContext.PackageName + ".provider", file);
                    var resolver = inContext.ContentResolver;
                    // If the write fails, the exception is logged and null is returned.
                    try
                    {
                        // The stream is closed when the write ends, so the JPEG is flushed.
                        using var stream = resolver.OpenOutputStream(uri);
                        if (stream != null)
                        {
                            // Quality 100 asks for the least JPEG compression. A false result from
                            // Compress is turned into an exception so that the inner catch returns
                            // null.
                            if (!inImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream))
                                throw new System.ArgumentException("Failed to save bitmap.");
                        }
                        else
                        {
                            throw new System.ArgumentException("Failed to get output stream.");
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                        return null;
                    }
                    return uri;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return null;
        }

        public static int GetImageOrientationDegrees(String filePath)
        {
            int imageOrientation = 0;
            // A missing tag defaults to Normal; Normal, and any value without a case below such as
            // FlipHorizontal, gives 0.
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
                    // PostRotate treats negative angles as counterclockwise, so -90 ends in the
                    // same orientation as 270.
                    imageOrientation = -90;
                    break;
            }
            return imageOrientation;
        }

        /// <summary>
        /// The path is the external storage root plus "/DCIM/Camera". CreateDirectory leaves an
        /// existing folder as it is, so repeated calls change nothing.
        /// </summary>
        public static void FixMediaDir()
        {
            // create storage directories, if they don't exist
            System.IO.Directory.CreateDirectory(
    Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/DCIM/Camera");
        }
    }
}
