/*
 * One time slice across several channels. It holds each channel's level at the slice start and
 * end, keyed by channel name, the marks that fall in the slice, and the on, off and mark data
 * slices that divide it. Bytes starts empty.
 */
using Quaneno.Action.Core;
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    public class MultiPwmOutputSlice
    {
        public double Time { get; set; }
        public double Duration { get; set; }
        public PwmOutputSliceType Type { get; set; } = PwmOutputSliceType.PwmData;
        public Dictionary<string, double> StartLevels { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> EndLevels { get; set; } = new Dictionary<string, double>();
        public List<IMark> Marks { get; set; } = new List<IMark>();
        public List<MultiPwmOutputDataSlice> DataSlices { get; set; } = new List<MultiPwmOutputDataSlice>();
        public List<byte> Bytes { get; set; } = new List<byte>();
    }
}
