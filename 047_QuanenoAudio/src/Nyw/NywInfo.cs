/*
 * A COM-visible holder for one voice's data: its sections, segment values, pitch range, tempo,
 * step, interval, play mode and envelope points. The constructor starts every integer at -1 and
 * every collection empty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaneno.Audio.Nyw
{
    /// <summary>
    /// AutoDual gives COM clients a dual interface, so they can bind to these properties early or
    /// late.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class NywInfo
    {

        public NywInfo()
        {
            // Empty arrays and lists instead of null let callers read Length or Count before
            // anything is assigned.
            SegmentInfo = new int[] { };
            Sections = new NywSection.VoiceSection[] { };
            // -1 marks each integer as not yet set.
            BasePitch = -1;
            MaxPitch = -1;
            MinPitch = -1;
            Facotr = -1;
            Tempo = -1;
            Step = -1;
            Interval = -1;
            PlayMode = -1;
            EnvList = new List<PointF>();
        }

        public NywSection.VoiceSection[] Sections { get; set; }

        public int[] SegmentInfo { get; set; }

        public int BasePitch { get; set; }

        public int MaxPitch { get; set; }

        public int MinPitch { get; set; }

        public int Facotr { get; set; }

        public int Tempo { get; set; }

        public int Step { get; set; }

        public int Interval { get; set; }

        public int PlayMode { get; set; }

        public List<PointF> EnvList { get; set; }
    }
}
