// Stand-in for Android's image codecs: reads and writes uncompressed BMP only.
using System;
using System.IO;

namespace Android.Graphics
{
    internal static class BmpCodec
    {
        internal static void Write(Bitmap bitmap, Stream stream)
        {
            int rowSize = (bitmap.Width * 3 + 3) & ~3;
            int imageSize = rowSize * bitmap.Height;
            var data = new byte[54 + imageSize];
            data[0] = (byte)'B';
            data[1] = (byte)'M';
            PutInt(data, 2, data.Length);
            PutInt(data, 10, 54);
            PutInt(data, 14, 40);
            PutInt(data, 18, bitmap.Width);
            PutInt(data, 22, bitmap.Height);
            data[26] = 1;
            data[28] = 24;
            PutInt(data, 34, imageSize);
            PutInt(data, 38, 2835);
            PutInt(data, 42, 2835);
            for (int y = 0; y < bitmap.Height; y++)
            {
                int row = 54 + (bitmap.Height - 1 - y) * rowSize;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    int p = bitmap.Pixels[y * bitmap.Width + x];
                    data[row + x * 3] = (byte)p;
                    data[row + x * 3 + 1] = (byte)(p >> 8);
                    data[row + x * 3 + 2] = (byte)(p >> 16);
                }
            }
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 24- or 32-bit uncompressed BMP; null for anything else. sampleSize is rounded down
        /// to a power of two, as Android does.
        /// </summary>
        internal static Bitmap Read(byte[] data, int sampleSize)
        {
            try
            {
                if (data == null || data.Length < 54 || data[0] != 'B' || data[1] != 'M')
                    return null;
                int offset = GetInt(data, 10);
                int headerSize = GetInt(data, 14);
                if (headerSize < 40)
                    return null;
                int width = GetInt(data, 18);
                int height = GetInt(data, 22);
                int bits = data[28] | (data[29] << 8);
                int compression = GetInt(data, 30);
                bool topDown = height < 0;
                height = Math.Abs(height);
                if (width <= 0 || height == 0 || (bits != 24 && bits != 32) || !(compression == 0 || (compression == 3 && bits == 32)))
                    return null;
                int bytesPerPixel = bits / 8;
                int rowSize = (width * bytesPerPixel + 3) & ~3;
                if (offset < 0 || (long)offset + (long)rowSize * height > data.Length)
                    return null;

                int sample = 1;
                while (sample * 2 <= sampleSize)
                    sample *= 2;
                int outWidth = Math.Max(1, width / sample);
                int outHeight = Math.Max(1, height / sample);
                var bitmap = new Bitmap(outWidth, outHeight, Bitmap.Config.Argb8888);
                for (int y = 0; y < outHeight; y++)
                {
                    int sy = y * sample;
                    int row = offset + (topDown ? sy : height - 1 - sy) * rowSize;
                    for (int x = 0; x < outWidth; x++)
                    {
                        int i = row + x * sample * bytesPerPixel;
                        bitmap.Pixels[y * outWidth + x] = unchecked((int)0xff000000) | (data[i + 2] << 16) | (data[i + 1] << 8) | data[i];
                    }
                }
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static void PutInt(byte[] data, int at, int value)
        {
            data[at] = (byte)value;
            data[at + 1] = (byte)(value >> 8);
            data[at + 2] = (byte)(value >> 16);
            data[at + 3] = (byte)(value >> 24);
        }

        static int GetInt(byte[] data, int at)
        {
            return data[at] | (data[at + 1] << 8) | (data[at + 2] << 16) | (data[at + 3] << 24);
        }
    }
}
