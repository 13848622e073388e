/*
 * One timed part of a multi-channel PWM slice: an on part, an off part or a zero-length mark. It
 * carries each channel's pin state as "1" or "0", keyed by channel name.
 */
using Quaneno.Action.Core;
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    public class MultiPwmOutputDataSlice
    {
        public double Time { get; set; }
        public double Duration { get; set; }
        public double Level { get; set; }
        public IMark Mark { get; set; }
        public PwmOutputDataSliceType Type { get; set; } = PwmOutputDataSliceType.DutyOn;
        public Dictionary<string, string> PinsStates { get; set; } = new Dictionary<string, string>();
        public List<byte> Bytes { get; set; } = new List<byte>();
    }
}
