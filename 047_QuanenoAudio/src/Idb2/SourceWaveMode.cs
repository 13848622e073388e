using System.ComponentModel;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// Explicit values 0 to 2; the label text can differ from the member name in case.
    /// </summary>
    public enum SourceWaveMode : int
    {
        [Description("Head Only")]
        HeadOnly = 0,

        [Description("Head+Tail")]
        HeadTail = 1,

        [Description("Tail Only")]
        TailOnly = 2,

        /// <summary>
        /// Other names the chip converters use for the three modes; each shares the value and the
        /// label of the mode it names.
        /// </summary>
        // HeadOnly: the whole wave played once, with no loop.
        [Description("Head Only")]
        OneShot = HeadOnly,

        [Description("Head Only")]
        Normal = HeadOnly,

        [Description("Head Only")]
        Single = HeadOnly,

        [Description("Head Only")]
        WaveOnly = HeadOnly,

        [Description("Head Only")]
        HeadMode = HeadOnly,

        [Description("Head Only")]
        WholeWave = HeadOnly,

        [Description("Head Only")]
        HeadBody = HeadOnly,

        [Description("Head Only")]
        OnlyHead = HeadOnly,

        [Description("Head Only")]
        NoAttackAndRelease = HeadOnly,

        [Description("Head Only")]
        AmplitudeAndFrequency = HeadOnly,

        [Description("Head Only")]
        NotUsed = HeadOnly,

        [Description("Head Only")]
        SndMode = HeadOnly,

        [Description("Head Only")]
        Body = HeadOnly,

        // HeadTail: a head followed by a looped tail.
        [Description("Head+Tail")]
        RepeatAD = HeadTail,

        [Description("Head+Tail")]
        Head = HeadTail,

        [Description("Head+Tail")]
        HeadAndTailMode = HeadTail,

        [Description("Head+Tail")]
        FrontCutWave = HeadTail,

        [Description("Head+Tail")]
        BodyLoopTail = HeadTail,

        [Description("Head+Tail")]
        All = HeadTail,

        // TailOnly: only the looped tail.
        [Description("Tail Only")]
        Segment = TailOnly,

        [Description("Tail Only")]
        Tail = TailOnly,

        [Description("Tail Only")]
        TailMode = TailOnly,

        [Description("Tail Only")]
        OneCycle = TailOnly,

        [Description("Tail Only")]
        BodyTail = TailOnly,

        [Description("Tail Only")]
        OnlyTail = TailOnly,

        [Description("Tail Only")]
        OnlyRelease = TailOnly,

        [Description("Tail Only")]
        AmplitudeOnly = TailOnly,

        [Description("Tail Only")]
        Sustain = TailOnly,
    }
}
