using System;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// One envelope section: a slope and the level or tick count it runs to. The slope is stored as
    /// a fixed-point number with the given scale, for example 256 for eight fractional bits.
    /// </summary>
    internal class EnvelopeData
    {
        private readonly double _slope;
        private readonly int _fixedPoint;

        internal EnvelopeData(double slope, int targetValue, int fixedPoint)
        {
            _slope = slope;
            _fixedPoint = fixedPoint;
            TargetValue = targetValue;
        }

        internal int Slope => (int)Math.Round(_slope * _fixedPoint);

        internal int TargetValue { get; set; }

        public override string ToString()
        {
            return string.Format("[Ratio:{0}] [Target Value:{1}]", Slope, TargetValue);
        }
    }
}
