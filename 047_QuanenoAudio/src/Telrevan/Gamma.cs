using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Gamma curve of a sync: the output level for each input level from 0 to 100, and the points
    /// the curve was drawn through.
    /// </summary>
    [Serializable()]
    public class Gamma
    {
        /// <summary>
        /// Output level by input level.
        /// </summary>
        public Dictionary<byte, byte> Datas { get; set; } = new Dictionary<byte, byte>();

        public List<GammaPoint> Points { get; set; } = new List<GammaPoint>();

        /// <summary>
        /// The linear curve: every level maps to itself, through the points (0, 0) and (100, 100).
        /// </summary>
        public void Default()
        {
            Datas.Clear();
            for (byte level = 0; level <= 100; level++)
            {
                Datas.Add(level, level);
            }

            Points.Clear();
            Points.Add(new GammaPoint(0, 0));
            Points.Add(new GammaPoint(100, 100));
        }

        public Gamma Clone()
        {
            var gamma = new Gamma();
            foreach (var data in Datas)
            {
                gamma.Datas.Add(data.Key, data.Value);
            }

            gamma.Points.AddRange(Points.Select(point => new GammaPoint(point.X, point.Y)));
            return gamma;
        }
    }

    /// <summary>
    /// Point of a gamma curve: input level X and output level Y. Points sort by X.
    /// </summary>
    [Serializable()]
    public class GammaPoint : IComparable<GammaPoint>
    {
        public GammaPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }

        public int CompareTo(GammaPoint other)
        {
            return other == null ? 1 : X.CompareTo(other.X);
        }
    }
}
