// Stand-in for Android's image codecs: reads and writes uncompressed BMP only.
using System;
using System.IO;

namespace Android.Graphics
{
    internal static class BmpCodec
    {
        /// <summary>
        /// Android's Bitmap.Compress has no BMP format. This writes only BMP.
        /// </summary>
        internal static void Write(Bitmap bitmap, Stream stream)
        {
            int rowSize = (bitmap.Width * 3 + 3) & ~3;
            var data = new byte[54 + rowSize * bitmap.Height];
            data[0] = (byte)'B';
            data[1] = (byte)'M';
            // file size, pixel offset, header size, width, height, planes + bits, compression, image size, dpi x/y
            int[] header = { data.Length, 0, 54, 40, bitmap.Width, bitmap.Height, 1 | 24 << 16, 0, rowSize * bitmap.Height, 2835, 2835 };
            for (int i = 0; i < header.Length; i++)
                BitConverter.GetBytes(header[i]).CopyTo(data, 2 + i * 4);
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                {
                    int p = bitmap.Pixels[y * bitmap.Width + x], at = 54 + (bitmap.Height - 1 - y) * rowSize + x * 3;
                    data[at] = (byte)p;
                    data[at + 1] = (byte)(p >> 8);
                    data[at + 2] = (byte)(p >> 16);
                }
            stream.Write(data, 0, data.Length);
        }

        // 24- or 32-bit uncompressed BMP, else null (a short file fails on reading). sampleSize is rounded down to a power of two, as Android does.
        internal static Bitmap Read(byte[] data, int sampleSize)
        {
            try
            {
                if (data[0] != 'B' || data[1] != 'M' || BitConverter.ToInt32(data, 14) < 40)
                    return null;
                int offset = BitConverter.ToInt32(data, 10), width = BitConverter.ToInt32(data, 18), height = BitConverter.ToInt32(data, 22);
                int bits = BitConverter.ToInt16(data, 28), compression = BitConverter.ToInt32(data, 30);
                bool topDown = height < 0;
                height = Math.Abs(height);
                if (width <= 0 || height == 0 || (bits != 24 && bits != 32) || !(compression == 0 || (compression == 3 && bits == 32)))
                    return null;
                int bytesPerPixel = bits / 8, rowSize = (width * bytesPerPixel + 3) & ~3;
                int sample = 1;
                while (sample * 2 <= sampleSize)
                    sample *= 2;
                var bitmap = new Bitmap(Math.Max(1, width / sample), Math.Max(1, height / sample));
                for (int y = 0; y < bitmap.Height; y++)
                {
                    int row = offset + (topDown ? y * sample : height - 1 - y * sample) * rowSize;
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        int i = row + x * sample * bytesPerPixel;
                        bitmap.Pixels[y * bitmap.Width + x] = unchecked((int)0xff000000) | (data[i + 2] << 16) | (data[i + 1] << 8) | data[i];
                    }
                }
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
