/*
 * Quantises a colour Picture into a converter picture by snapping each R, G and B byte to the
 * nearest allowed level. Resolution selects the level set: 256 gives the two levels 0 and 255, and
 * any other value gives 0, 127 and 255. GetPicture converts only the stored light points.
 * GetInvertPicture walks the full resolution by LED grid and converts the colour returned by
 * Picture.Invert for each cell.
 */
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Service.Build
{
    class ColorPictureConverter_IxbeZo : IPictureConverter
    {
        public ColorPictureConverter_IxbeZo(ConverterFactory factory)
        {
            Factory = factory;
        }

        private ConverterFactory Factory { get; }
        public int Resolution { get; set; }
        public static byte[] Range_27 { get; } = new byte[] { 0, 127, 255, };
        public static byte[] Range_8 { get; } = new byte[] { 0, 255, };
        /// <summary>
        /// Range is read once into a local at the start of each conversion, so one picture is
        /// quantised with a single level set.
        /// </summary>
        private byte[] Range => Resolution == 256 ? Range_8 : Range_27;

        public IPicture GetPicture(Picture pic)
        {
            var pict = Factory.CreatePicture();
            var range = Range;

            foreach (var p in pic.LightPoints)
            {
                var r = (short)GetCloseValue(range, p.Color.R);
                var g = (short)GetCloseValue(range, p.Color.G);
                var b = (short)GetCloseValue(range, p.Color.B);
                // Each light point is written at its own resolution and LED indices. Cells with no
                // light point are left as the factory created them.
                pict[p.Resolution, p.LED] = new ColorPictureDot { R = r, G = g, B = b };
            }
            return pict;
        }

        public IPicture GetInvertPicture(Picture pic, int resolution, int led)
        {
            var pict = Factory.CreatePicture();
            var range = Range;
            // Every cell of the resolution by led grid is written, including cells that have no
            // light point.
            for (int i = 0; i < resolution; i++)
            {
                for (int j = 0; j < led; j++)
                {
                    var c = pic.Invert(i, j);
                    var r = (short)GetCloseValue(range, c.R);
                    var g = (short)GetCloseValue(range, c.G);
                    var b = (short)GetCloseValue(range, c.B);
                    pict[i, j] = new ColorPictureDot { R = r, G = g, B = b };
                }
            }
            return pict;
        }

        /// <summary>
        /// Returns value unchanged when it is already a level. Otherwise it returns the level with
        /// the smallest absolute distance. For range 0, 127, 255, an input of 64 has distances 64,
        /// 63 and 192, so the result is 127.
        /// </summary>
        public static byte GetCloseValue(IEnumerable<byte> range,byte value)
        {
            if (range.Contains(value))
            {
                return value;
            }
            else
            {
                byte close = range.FirstOrDefault();
                if (range != null && range.Count() > 0)
                {
                    int min = int.MaxValue;
                    foreach (var item in range)
                    {
                        int d = Math.Abs((int)value - item);
                        // The comparison uses <=, so on a tie the later level wins. For 191 the
                        // distances to 127 and 255 are both 64, and the result is 255.
                        if (d <= min)
                        {
                            min = d;
                            close = item;
                        }
                    }
                }
                return close;
            }
        }
    }
}
