/*
 * Unit sizes, an angle offset, angular divisions and coloured cells for ImageUtil.DrawImage to
 * render as a ring of LEDs.
 */
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;

namespace Quaneno.QFan.Wpf.Util
{
    class DrawConfig
    {
        public int LEDCount { get; set; }
        public int Inside { get; set; }
        public int LEDWidth { get; set; }
        public int Spacing { get; set; }
        public float Angle { get; set; }
        public int Resolution { get; set; }
        public IList<Coordinate> LightPoint { get; set; }
    }
}
