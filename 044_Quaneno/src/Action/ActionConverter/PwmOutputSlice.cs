/*
 * One single-channel slice with a percent level, its marks, and its on, off and mark data slices.
 * Unlike the lists, Bytes starts as null.
 */
using Quaneno.Action.Core;
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    public class PwmOutputSlice
    {
        public double Time { get; set; }
        public double Duration { get; set; }
        public double Level { get; set; }
        public PwmOutputSliceType Type { get; set; } = PwmOutputSliceType.PwmData;
        public List<IMark> Marks { get; set; } = new List<IMark>();
        public List<byte> Bytes { get; set; } = null;
        public List<PwmOutputDataSlice> DataSlices { get; set; } = new List<PwmOutputDataSlice>();
    }
}
