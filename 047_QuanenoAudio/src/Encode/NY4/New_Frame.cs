/*
 * Describes one output frame: its index, chosen scale table, error, PCM and mute flags, codes,
 * decoded samples and a copy of its input samples. Two comparers order such frames, one by error
 * and one by index.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode.NY4
{
    internal class New_Frame
    {
        internal bool IsPCMFrame { get; set; }
        internal double Error { get; }
        internal int ChosenScaleIndex { get; }
        internal int FrameIndex { get; }
        internal bool IsMuteFrame { get; set; }
        internal List<ushort> EncodeDataList { get; set; } = new List<ushort>();
        internal List<short> DecodeDataList { get; set; } = new List<short>();
        internal List<short> Samples { get; }
        public New_Frame(int frameIndex, int chosenScaleIndex, double error, short[] samples, bool isPCMFrame)
        {
            this.IsPCMFrame = isPCMFrame;
            this.FrameIndex = frameIndex;
            this.Error = error;
            this.ChosenScaleIndex = chosenScaleIndex;
            // ToList copies the samples, so later changes to the caller's array are not seen.
            this.Samples = samples.ToList<short>();
        }
    }

    internal class ErrorComparer : IComparer<New_Frame>
    {
        public int Compare(New_Frame x, New_Frame y)
        {
            // New_Frame does not override Equals, so this shortcut matches only the same instance.
            // Otherwise frames sort by descending Error, then ascending FrameIndex.
            if (x.Equals(y))
            {
                return 0;
            }
            if (x.Error > y.Error)
            {
                return -1;
            }
            if (x.Error < y.Error)
            {
                return 1;
            }
            if (x.FrameIndex > y.FrameIndex)
            {
                return 1;
            }
            if (x.FrameIndex < y.FrameIndex)
            {
                return -1;
            }
            return 0;
        }
    }

    internal class NormalComparer : IComparer<New_Frame>
    {
        public int Compare(New_Frame x, New_Frame y)
        {
            // Orders by ascending FrameIndex alone, which gives frame order.
            if (x.Equals(y))
            {
                return 0;
            }
            if (x.FrameIndex > y.FrameIndex)
            {
                return 1;
            }
            if (x.FrameIndex < y.FrameIndex)
            {
                return -1;
            }
            return 0;
        }
    }
}
