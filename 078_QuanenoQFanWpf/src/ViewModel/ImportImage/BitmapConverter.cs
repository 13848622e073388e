/*
 * Quantizes a decoded image to a fixed set of channel levels, or to a two-tone mask, and samples
 * the result into per-LED colors for a Picture. Setting Source, Horizontal, Vertical, Threshold or
 * CurrentColor only marks the converter as changed. The next read of Bitmap redraws the preview
 * and refills the private Pixels grid. Convert reads that grid, so it must run after Bitmap has
 * been read or Draw has been called. Each Convert call takes the pixel box around an LED shape and
 * reduces it to one color.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.ImportImage
{
    /// <summary>
    /// Base for the color modes, which differ only in the channel levels returned by Ranges. A null
    /// Ranges leaves every channel value as it is.
    /// </summary>
    internal abstract class ColorImageConveter
    {
        /// <summary>
        /// Allowed channel levels that every color channel is snapped to; see GetCloseValue.
        /// </summary>
        public abstract byte[] Ranges { get; }

        private NYBitmap _Source;

        /// <summary>
        /// A new Source rebuilds the preview bitmap at the display size of DecodeImage, not the
        /// size of the scaled image, so the scaled image can be drawn inside it with an offset.
        /// </summary>
        public NYBitmap Source
        {
            get { return _Source; }
            set
            {
                if (_Source != value)
                {
                    _Source = value;
                    _Bitmap = new WriteableBitmap(_Source.DecodeImage);
                    Changed = true;
                }
            }
        }

        private WriteableBitmap _Bitmap;

        /// <summary>
        /// Reading this property redraws first when a setting has changed, so it also refreshes the
        /// Pixels grid that Convert depends on.
        /// </summary>
        public WriteableBitmap Bitmap
        {
            get
            {
                if (Changed)
                {
                    Draw();
                }
                return _Bitmap;
            }
            set { _Bitmap = value; }
        }

        private int _Horizontal;

        public int Horizontal
        {
            get { return _Horizontal; }
            set
            {
                if (_Horizontal != value)
                {
                    _Horizontal = value;
                    Changed = true;
                }
            }
        }

        /// <summary>
        /// Set by every property setter that affects output and cleared at the end of Draw; it
        /// makes Bitmap redraw only when needed.
        /// </summary>
        private bool Changed { get; set; }

        private int _Vertical;

        public int Vertical
        {
            get { return _Vertical; }
            set
            {
                if (_Vertical != value)
                {
                    _Vertical = value;
                    Changed = true;
                }
            }
        }

        /// <summary>
        /// Quantized color per preview pixel, indexed [x, y]; Convert samples this grid, not the
        /// bitmap.
        /// </summary>
        private Color[,] Pixels { get; set; }

        /// <summary>
        /// Fills one BGRA byte buffer for the whole preview and writes it in a single WritePixels
        /// call, recording each pixel's color in Pixels as it goes.
        /// </summary>
        public void Draw()
        {
            byte[] pixels = new byte[_Bitmap.PixelHeight * _Bitmap.BackBufferStride];
            Pixels = new Color[_Bitmap.PixelWidth, _Bitmap.PixelHeight];
            for (int y = 0; y < _Bitmap.PixelHeight; y++)
            {
                for (int x = 0; x < _Bitmap.PixelWidth; x++)
                {
                    // Destination offset in the preview buffer; each pixel takes four bytes in
                    // blue, green, red, alpha order.
                    var newIndex = x * Source.BytesPerPixel + y * _Bitmap.BackBufferStride;
                    if (IsShiftPixel(x, y))
                    {
                        // Pixels outside the shifted image area are written as opaque white in the
                        // preview but recorded as black for LED sampling.
                        pixels[newIndex] = 255;
                        pixels[newIndex + 1] = 255;
                        pixels[newIndex + 2] = 255;
                        pixels[newIndex + 3] = 255;
                        Pixels[x, y] = Colors.Black;
                    }
                    else
                    {
                        // Maps the preview position back into the source data by removing the
                        // centering offset and the user shift. For example, OffsetX 20 and
                        // Horizontal 5 map preview column 25 to source column 0.
                        var index = (x - Source.OffsetX - Horizontal) * Source.BytesPerPixel + (y - Source.OffsetY - Vertical) * Source.Stride;
                        var b = Source.Data[index];
                        var g = Source.Data[index + 1];
                        var r = Source.Data[index + 2];
                        var alpha = Source.Data[index + 3];
                        // Only visible pixels are quantized and copied. For fully transparent
                        // pixels the buffer keeps zero color bytes, while Pixels records the raw
                        // channels with alpha 0.
                        if (alpha > 0)
                        {
                            b = GetCloseValue(Ranges, b);
                            g = GetCloseValue(Ranges, g);
                            r = GetCloseValue(Ranges, r);
                            pixels[newIndex] = b;
                            pixels[newIndex + 1] = g;
                            pixels[newIndex + 2] = r;
                        }
                        pixels[newIndex + 3] = alpha;
                        Pixels[x, y] = Color.FromArgb(alpha, r, g, b);
                    }


                }
            }
            _Bitmap.WritePixels(new Int32Rect(0, 0, _Bitmap.PixelWidth, _Bitmap.PixelHeight),
                    pixels, _Bitmap.BackBufferStride, 0);
            Changed = false;
        }

        /// <summary>
        /// True when (x, y) falls outside the scaled image after centering and shifting. With image
        /// width 200, OffsetX 20 and Horizontal 5, columns 25 through 224 are inside and all others
        /// are outside.
        /// </summary>
        private bool IsShiftPixel(int x, int y)
        {
            return !(x >= Horizontal + Source.OffsetX && x < Source.Image.PixelWidth + Horizontal + Source.OffsetX) ||
                          !(y >= Vertical + Source.OffsetY && y < Source.Image.PixelHeight + Vertical + Source.OffsetY);
        }

        /// <summary>
        /// Builds a Picture with one color per LED. Each color is the most frequent color inside
        /// the integer pixel box that encloses that LED's geometry.
        /// </summary>
        public Picture Convert(Dictionary<CoordinateBase, StreamGeometry> quads, DataItem item)
        {
            Picture pic = new Picture(item);

            foreach (var kv in quads)
            {
                // Bounds are rounded outward (floor for left/top, ceiling for right/bottom), so
                // every pixel the shape touches is counted.
                int left = (int)Math.Floor(kv.Value.Bounds.Left);
                int right = (int)Math.Ceiling(kv.Value.Bounds.Right);
                int top = (int)Math.Floor(kv.Value.Bounds.Top);
                int bottom = (int)Math.Ceiling(kv.Value.Bounds.Bottom);

                // Histogram of colors in the box; an empty box leaves it empty, and Blend then
                // yields black.
                Dictionary<Color, int> dic = new Dictionary<Color, int>();
                for (int x = left; x < right; x++)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        var color = Pixels[x, y];
                        if (dic.ContainsKey(color))
                        {
                            dic[color]++;
                        }
                        else
                        {
                            dic[color] = 1;
                        }
                    }
                }

                var blendColor = Blend(dic);

                // The Picture is indexed by the coordinate's resolution step and LED number.
                pic[kv.Key.Resolution, kv.Key.LED] = blendColor;
            }

            return pic;
        }

        /// <summary>
        /// Returns the color with the highest count. Because the comparison is &gt;=, a tie goes to
        /// the entry enumerated last. An empty histogram returns black.
        /// </summary>
        private Color Blend(Dictionary<Color, int> dic)
        {
            Color blendColor = Colors.Black;
            int maxLedCount = -1;
            foreach (var kv in dic)
            {
                if (kv.Value >= maxLedCount)
                {
                    blendColor = kv.Key;
                    maxLedCount = kv.Value;
                }
            }
            return blendColor;
        }

        /// <summary>
        /// Averages each channel with integer division, then snaps red, green and blue (but not
        /// alpha) to Ranges. For example, red values 0 and 255 average to 127, which stays 127 in
        /// the 27-color mode.
        /// </summary>
        private Color Blend(IEnumerable<Color> colors)
        {
            var rSum = 0;
            var gSum = 0;
            var bSum = 0;
            var alphaSum = 0;
            var count = colors.Count();
            foreach (var color in colors)
            {
                rSum = rSum + color.R;
                gSum = gSum + color.G;
                bSum = bSum + color.B;
                alphaSum = alphaSum + color.A;
            }
            rSum = rSum / count;
            gSum = gSum / count;
            bSum = bSum / count;
            alphaSum = alphaSum / count;
            rSum = GetCloseValue(Ranges, (byte)rSum);
            gSum = GetCloseValue(Ranges, (byte)gSum);
            bSum = GetCloseValue(Ranges, (byte)bSum);
            return Color.FromArgb((byte)alphaSum, (byte)rSum, (byte)gSum, (byte)bSum);
        }

        /// <summary>
        /// Same sampling as the geometry overload, but over axis-aligned rectangles.
        /// </summary>
        public Picture Convert(Dictionary<CoordinateBase, Rect> quads, DataItem item)
        {
            Picture pic = new Picture(item);

            foreach (var kv in quads)
            {
                // Left and top are truncated, but right and bottom stay fractional, so a partially
                // covered last column or row is still sampled. For example, X 10.5 and Width 2
                // visit columns 10, 11 and 12.
                int left = (int)kv.Value.X;
                double right = kv.Value.X + kv.Value.Width;
                int top = (int)kv.Value.Y;
                double bottom = kv.Value.Y + kv.Value.Height;

                Dictionary<Color, int> dic = new Dictionary<Color, int>();
                for (int x = left; x < right; x++)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        var color = Pixels[x, y];
                        if (dic.ContainsKey(color))
                        {
                            dic[color]++;
                        }
                        else
                        {
                            dic[color] = 1;
                        }
                    }
                }

                var blendColor = Blend(dic);

                pic[kv.Key.Resolution, kv.Key.LED] = blendColor;
            }
            return pic;
        }

        /// <summary>
        /// Returns the level in range nearest to value; an exact match or a null range returns
        /// value unchanged.
        /// </summary>
        public virtual byte GetCloseValue(IEnumerable<byte> range, byte value)
        {
            if (range == null || range.Contains(value))
                return value;
            // Starting value for close; it is replaced by the loop whenever range has any items.
            byte close = range.FirstOrDefault();

            if (range != null && range.Count() > 0)
            {
                int result = int.MaxValue;
                foreach (var r in range)
                {
                    int v = Math.Abs(value - r);
                    // Using <= makes a tie choose the later level. With levels 0, 127 and 255,
                    // value 191 is 64 from both 127 and 255, so the result is 255. With levels 0
                    // and 255, value 128 gives 255 and value 127 gives 0.
                    if (v <= result)
                    {
                        result = v;
                        close = r;
                    }
                }
            }
            return close;
        }


    }

    internal class ColorImageConveter8 : ColorImageConveter
    {
        /// <summary>
        /// Two levels per channel, giving 2×2×2 = 8 colors.
        /// </summary>
        public override byte[] Ranges { get; } = new byte[] { 0, 255 };


    }

    internal class ColorImageConveter27 : ColorImageConveter
    {
        /// <summary>
        /// Three levels per channel, giving 3×3×3 = 27 colors.
        /// </summary>
        public override byte[] Ranges { get; } = new byte[] { 0, 127, 255 };

       
    }

    internal class FullImageConveter : ColorImageConveter
    {
        /// <summary>
        /// Never assigned, so it stays null and GetCloseValue leaves channels unquantized.
        /// </summary>
        public override byte[] Ranges { get; }
    }

    /// <summary>
    /// Turns the image into a two-tone mask: pixels whose gray value is at or below Threshold take
    /// CurrentColor, and the rest are white. The mask is sampled per LED in the same way as the
    /// color converters.
    /// </summary>
    internal class MonoImageConveter
    {
        /// <summary>
        /// Default cut-off on the 0–255 gray scale; a gray value exactly equal to it still counts
        /// as lit.
        /// </summary>
        private int _Threshold = 131;

        private NYBitmap _Source;

        public NYBitmap Source
        {
            get { return _Source; }
            set
            {
                // Gray levels depend only on the source image, so they are computed once here
                // rather than on every Draw.
                if (_Source != value)
                {
                    _Source = value;
                    _Bitmap = new WriteableBitmap(_Source.DecodeImage);
                    GetThreshold();
                    Changed = true;
                }
            }
        }


        /// <summary>
        /// Fills GrayScale from Source.Data, stepping four bytes per pixel across each row.
        /// Transparent pixels get 255, so they fall above any threshold below 255 and are drawn
        /// white.
        /// </summary>
        private void GetThreshold()
        {
            GrayScale = new byte[Source.Image.PixelWidth, Source.Image.PixelHeight];
            for (var i = 0; i < Source.Image.PixelHeight; i++)
            {
                for (var j = 0; j < Source.Stride; j += 4)
                {
                    var index = j + i * Source.Stride;
                    var b = Source.Data[index];
                    var g = Source.Data[index + 1];
                    var r = Source.Data[index + 2];
                    var alpha = Source.Data[index + 3];
                    if (alpha > 0)
                    {
                        var gray = GetGrayValue(b, g, r);
                        GrayScale[j / 4, i] = gray;
                    }
                    else
                    {
                        GrayScale[j / 4, i] = 255;
                    }


                }
            }
        }

        private byte[,] GrayScale { get; set; }

        /// <summary>
        /// Weighted luma sum truncated to a byte. For example, r 200, g 100 and b 50 give 59.8 +
        /// 58.7 + 5.7 = 124.2, which becomes 124.
        /// </summary>
        private byte GetGrayValue(byte r, byte g, byte b)
        {
            return (byte)(r * 0.299 + g * 0.587 + b * 0.114);
        }

        private WriteableBitmap _Bitmap;

        public WriteableBitmap Bitmap
        {
            get
            {
                if (Changed)
                {
                    Draw();
                }
                return _Bitmap;
            }
            set { _Bitmap = value; }
        }

        public int Threshold
        {
            get { return _Threshold; }
            set
            {
                if (_Threshold != value)
                {
                    _Threshold = value;
                    Changed = true;
                }
            }
        }


        private int _Horizontal;

        public int Horizontal
        {
            get { return _Horizontal; }
            set
            {
                if (_Horizontal != value)
                {
                    _Horizontal = value;
                    Changed = true;
                }
            }
        }

        private bool Changed { get; set; }

        private int _Vertical;

        public int Vertical
        {
            get { return _Vertical; }
            set
            {
                if (_Vertical != value)
                {
                    _Vertical = value;
                    Changed = true;
                }
            }
        }

        private Color _CurrentColor;

        public Color CurrentColor
        {
            get { return _CurrentColor; }
            set
            {
                if (_CurrentColor != value)
                {
                    _CurrentColor = value;
                    Changed = true;
                }
            }
        }

        bool NonZero(int value)
        {
            return value != 0;
        }

        /// <summary>
        /// Mask per preview pixel, indexed [x, y]: 1 where CurrentColor is drawn and 0 where white
        /// is drawn. Convert reads this grid.
        /// </summary>
        private byte[,] Pixels { get; set; }


        public void Draw()
        {
            Pixels = new byte[_Bitmap.PixelWidth, _Bitmap.PixelHeight];
            var pixels = new byte[_Bitmap.PixelHeight * _Bitmap.BackBufferStride];
            for (int y = 0; y < _Bitmap.PixelHeight; y++)
            {
                for (int x = 0; x < _Bitmap.PixelWidth; x++)
                {
                    var newIndex = x * Source.BytesPerPixel + y * _Bitmap.BackBufferStride;
                    // The || short-circuits, so GrayScale is indexed only for pixels inside the
                    // shifted image, where the subtracted offsets give a valid source position.
                    if (IsShitPixel(x, y) || GrayScale[x - Source.OffsetX - Horizontal, y - Source.OffsetY - Vertical] > Threshold)
                    {
                        pixels[newIndex] = Colors.White.B;
                        pixels[newIndex + 1] = Colors.White.G;
                        pixels[newIndex + 2] = Colors.White.R;
                        pixels[newIndex + 3] = Colors.White.A;
                        Pixels[x, y] = 0;
                    }
                    else
                    {
                        pixels[newIndex] = CurrentColor.B;
                        pixels[newIndex + 1] = CurrentColor.G;
                        pixels[newIndex + 2] = CurrentColor.R;
                        pixels[newIndex + 3] = CurrentColor.A;
                        Pixels[x, y] = 1;
                    }


                }
            }
            _Bitmap.WritePixels(new Int32Rect(0, 0, _Bitmap.PixelWidth, _Bitmap.PixelHeight),
                    pixels, _Bitmap.BackBufferStride, 0);
            Changed = false;
        }

        private bool IsShitPixel(int x, int y)
        {
            return !(x >= Horizontal + Source.OffsetX && x < Source.Image.PixelWidth + Horizontal + Source.OffsetX) ||
                          !(y >= Vertical + Source.OffsetY && y < Source.Image.PixelHeight + Vertical + Source.OffsetY);
        }

        /// <summary>
        /// Gives an LED CurrentColor if any pixel in its rounded-out bounding box is lit in the
        /// mask, and black otherwise. Scanning stops at the first lit pixel.
        /// </summary>
        public Picture Convert(Dictionary<CoordinateBase, StreamGeometry> quads, DataItem item)
        {
            Picture pic = new Picture(item);

            foreach (var t in quads)
            {
                var isBlack = false;

                int left = (int)Math.Floor(t.Value.Bounds.Left);
                int right = (int)Math.Ceiling(t.Value.Bounds.Right);
                int top = (int)Math.Floor(t.Value.Bounds.Top);
                int bottom = (int)Math.Ceiling(t.Value.Bounds.Bottom);

                for (int x = left; x < right; x++)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        if (Pixels[x, y] >= 1)
                        {
                            isBlack = true;
                            // This break only leaves the y loop; the check after the loop is what
                            // also ends the x loop.
                            break;
                        }
                    }
                    if (isBlack)
                    {
                        break;
                    }
                }
                var color = isBlack ? CurrentColor : Colors.Black;
                pic[t.Key.Resolution, t.Key.LED] = color;
            }

            return pic;
        }

        /// <summary>
        /// Rectangle form of the same any-lit-pixel test, with fractional right and bottom edges
        /// handled as in the color converter.
        /// </summary>
        public Picture Convert(Dictionary<CoordinateBase, Rect> dic, DataItem item)
        {
            Picture pic = new Picture(item);

            foreach (var t in dic)
            {
                var isBlack = false;

                int left = (int)t.Value.X;
                double right = t.Value.X + t.Value.Width;
                int top = (int)t.Value.Y;
                double bottom = t.Value.Y + t.Value.Height;

                for (int x = left; x < right; x++)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        if (Pixels[x, y] >= 1)
                        {
                            isBlack = true;
                            break;
                        }
                    }
                    if (isBlack)
                    {
                        break;
                    }
                }
                var color = isBlack ? CurrentColor : Colors.Black;
                pic[t.Key.Resolution, t.Key.LED] = color;
            }

            return pic;
        }
    }
}
