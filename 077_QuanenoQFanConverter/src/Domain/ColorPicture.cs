using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// A picture of coloured dots: x is the column, y the LED. A dot never set is black.
    /// </summary>
    public class ColorPicture : IPicture
    {
        private readonly Dictionary<Tuple<int, int>, IPictureDot> dots = new Dictionary<Tuple<int, int>, IPictureDot>();

        public int Id { get; set; }

        public int Resolution { get; set; }

        public int LedCount { get; set; }

        public IPictureDot this[int x, int y]
        {
            get
            {
                IPictureDot dot;
                return this.dots.TryGetValue(Tuple.Create(x, y), out dot) ? dot : new ColorPictureDot();
            }
            set { this.dots[Tuple.Create(x, y)] = value; }
        }
    }

    /// <summary>
    /// One frame of a Vixen sequence.
    /// </summary>
    public class VixenSinglePicture : ColorPicture
    {
    }

    /// <summary>
    /// A colour dot, each channel 0 to 255.
    /// </summary>
    public class ColorPictureDot : IPictureDot
    {
        public int R { get; set; }

        public int G { get; set; }

        public int B { get; set; }

        public bool IsLight
        {
            get { return this.R != 0 || this.G != 0 || this.B != 0; }
        }
    }
}
