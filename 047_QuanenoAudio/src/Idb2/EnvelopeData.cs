/*
 * One output envelope segment: a slope kept as a double plus a target value, with the slope
 * exposed as a rounded fixed-point integer.
 */
using System;

namespace Quaneno.Audio.Idb2
{
    public class EnvelopeData
    {
        private readonly double _slope;
        private const int FixedPointQ7 = 256;

        public EnvelopeData(double slope, int targetValue)
        {
            _slope = slope;
            TargetValue = targetValue;
        }

        public int Slope
        {
            // Multiplies by 256 and rounds, so 0.5 becomes 128 and -1.27 becomes -325.
            get { return (int)Math.Round(_slope * FixedPointQ7); }
        }

        /// <summary>
        /// A 0–255 level for sloped segments. En7Convert stores a duration chunk here when the
        /// slope is zero.
        /// </summary>
        public int TargetValue { get; set; }

        public override string ToString()
        {
            return string.Format("[Ratio:{0}] [Target Value:{1}]", Slope, TargetValue);
        }
    }
}
