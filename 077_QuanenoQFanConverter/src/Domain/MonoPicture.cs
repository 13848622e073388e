using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// A one-colour picture of the project's size: x is the column (0 to Resolution - 1), y the
    /// LED. Every dot starts dark.
    /// </summary>
    public class MonoPicture : IPicture
    {
        private readonly Dictionary<Tuple<int, int>, IPictureDot> dots = new Dictionary<Tuple<int, int>, IPictureDot>();

        public MonoPicture(IQFanModel model)
        {
            this.Resolution = model.Resolution;
            this.LedCount = model.LedCount;
        }

        public int Id { get; set; }

        public int Resolution { get; }

        public int LedCount { get; }

        public IPictureDot this[int x, int y]
        {
            get
            {
                IPictureDot dot;
                return this.dots.TryGetValue(Tuple.Create(x, y), out dot) ? dot : MonoPictureDot.DARK;
            }
            set { this.dots[Tuple.Create(x, y)] = value; }
        }
    }

    /// <summary>
    /// A dot of a mono picture: there are only the two, so they compare by reference.
    /// </summary>
    public class MonoPictureDot : IPictureDot
    {
        public static readonly MonoPictureDot LIGHT = new MonoPictureDot(true);
        public static readonly MonoPictureDot DARK = new MonoPictureDot(false);

        private MonoPictureDot(bool isLight)
        {
            this.IsLight = isLight;
        }

        public bool IsLight { get; }
    }
}
