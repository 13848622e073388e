/*
 * One timed part of a single-channel PWM slice: an on part, an off part, or a zero-length mark
 * that carries its IMark. Type defaults to DutyOn.
 */
using Quaneno.Action.Core;
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    public class PwmOutputDataSlice
    {
        public double Time { get; set; }
        public double Duration { get; set; }
        public double Level { get; set; }
        public IMark Mark { get; set; }
        public PwmOutputDataSliceType Type { get; set; } = PwmOutputDataSliceType.DutyOn;
        public List<byte> Bytes { get; set; } = new List<byte>();
    }
}
