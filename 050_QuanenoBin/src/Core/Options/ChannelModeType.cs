/*
 * Channel modes: the nine described members take 0 to 8 in declaration order, and their labels
 * combine the letters M, V and T, so Midi_Voice_Tone (6) is labelled MVT.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum ChannelModeType
    {
        [Description("T")]
        Tone,
        [Description("V")]
        Voice,
        [Description("VT")]
        Voice_Tone,
        [Description("M")]
        Midi,
        [Description("MT")]
        Midi_Tone,
        [Description("MV")]
        Midi_Voice,
        [Description("MVT")]
        Midi_Voice_Tone,
        [Description("Single")]
        Single,
        [Description("Dual")]
        Dual,
        // Further values that the tools use.
        Channel_2,
        /// <summary>
        /// These members carry no Description and keep counting on from Dual (8), so Channel_2 is 9
        /// and this one is 10; inserting a member anywhere above renumbers every member after it.
        /// </summary>
        CombineAndIgnorePercussion,
        Copy,
        HA_2TONE_MERGE1,
        LinearModeSix,
        MIXED,
        MONAURAL,
        Mono,
        NY2Extend,
        One,
        STEREO,
        SUMMING,
        SingleChannel,
        SingleChannel16,
        Speech,
        Tone1,
    }
}
