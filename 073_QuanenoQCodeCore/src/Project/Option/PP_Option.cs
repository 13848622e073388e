/*
 * Holds the pitch and sound detection settings, which both start disabled; sound detection starts
 * with thresholds of 300 and times of 80 and 650, and pitch detection starts at the high range.
 */
using System;

namespace Quaneno.QCode.Core.Project.Option
{
    public class PitchDetection
    {
        public bool Enable { get; set; }

        public PitchType Type { get; set; }

        public PitchRange Range { get; set; } = PitchRange.High;
    }

    public class SoundDetection
    {
        public bool Enable { get; set; }

        public int HighThreshold { get; set; } = 300;

        public int LowThreshold { get; set; } = 300;

        public int ActiveTime { get; set; } = 80;

        public int MuteTime { get; set; } = 650;
    }
}
