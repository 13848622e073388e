/*
 * Decodes one image file twice: once at the size the user chose, for pixel data, and once at the
 * full display size, which the preview bitmaps are built on. When the chosen size is smaller than
 * the display, OffsetX and OffsetY center it. For example, a display width of 240 and a width of
 * 160 give OffsetX 40. Data holds the smaller decode's raw pixels row by row, Stride bytes per
 * row.
 */
using System;
using System.Windows.Media.Imaging;

namespace Quaneno.QFan.Wpf.ViewModel.ImportImage
{
    internal class NYBitmap
    {
        public NYBitmap(Uri uri, int width, int height, int decodePixelWidth, int decodePixelHeight)
        {
            Uri = uri;

            if (width < decodePixelWidth)
            {
                OffsetX = (decodePixelWidth - width) / 2;
            }

            if (height < decodePixelHeight)
            {
                OffsetY = (decodePixelHeight - height) / 2;
            }

            Image = new BitmapImage();
            Image.BeginInit();
            Image.DecodePixelHeight = height;
            Image.DecodePixelWidth = width;
            Image.UriSource = uri;
            Image.EndInit();


            DecodeImage = new BitmapImage();
            DecodeImage.BeginInit();
            DecodeImage.DecodePixelHeight = decodePixelHeight;
            DecodeImage.DecodePixelWidth = decodePixelWidth;
            DecodeImage.UriSource = uri;
            DecodeImage.EndInit();

            // Bits per pixel are rounded up to whole bytes, so 32 bits gives 4 and 24 gives 3.
            BytesPerPixel = (Image.Format.BitsPerPixel + 7) / 8;
            // Rows are packed with no padding, matching the stride passed to CopyPixels.
            Stride = Image.PixelWidth * BytesPerPixel;
            Data = new byte[Image.PixelHeight * Stride];
            Image.CopyPixels(Data, Stride, 0);
        }

        public Uri Uri { get; }

        public BitmapImage Image { get; }

        public BitmapImage DecodeImage { get; }

        public int OffsetX { get; }

        public int OffsetY { get; }

        public int BytesPerPixel { get; }

        public int Stride { get; }

        public byte[] Data { get; }
    }
}
