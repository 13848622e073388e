/*
 * Keys for the GUI's option items, where each Description holds the item's label. Only some keys
 * have a choice list in OptionTree: ICBody, FrameSize, Algorithm, the four factor keys, QioSignal,
 * Optimizer, Bandwidth, BitRate, FilterType, Gain1 and Gain2. GetItems returns null for the rest.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    public enum ItemType
    {
        /// <summary>
        /// IC Body:
        /// </summary>
        [Description("IC Body:")]
        ICBody,
        [Description("Remove Section")]
        RemoveSection,
        [Description("Voice Section")]
        VoiceSection,
        [Description("Option")]
        Option,
        /// <summary>
        /// Info_Loop and Loop share the label "Loop", as does each other Info_ member with its
        /// plain counterpart, so the label does not identify the key.
        /// </summary>
        [Description("Loop")]
        Info_Loop,
        [Description("Split")]
        Info_Split,
        [Description("PCT")]
        Info_PCT,
        [Description("AD5")]
        Info_AD5,
        [Description("Mark")]
        Info_Mark,
        [Description("Noise Filter")]
        Info_NoiseFilter,
        /// <summary>
        /// This key holds the shared factor list; NY6, VALRATRA and NX1 have their own keys below.
        /// </summary>
        [Description("NY4, NY5, NY6, TELTENIX Factor")]
        Factor,
        [Description("NY6 Factor")]
        NY6Factor,
        /// <summary>
        /// This key is labelled for VALRATRA, and OptionTree fills it with two factors.
        /// </summary>
        [Description("VALRATRA Factor")]
        NY7Factor,
        [Description("NX1 Factor")]
        NX1Factor,
        [Description("Section Path")]
        SectionPath,
        [Description("Section PlaySpeed")]
        SectionPlaySpeed,
        [Description("Loop")]
        Loop,
        [Description("QIO Number")]
        QioSignal,
        [Description("Split")]
        Split,
        [Description("PCT")]
        PCT,
        [Description("AD5")]
        AD5,
        [Description("Noise Filter")]
        NoiseFilter,
        [Description("Optimizer")]
        Optimizer,
        [Description("Frame Size")]
        FrameSize,
        [Description("Algorithm")]
        Algorithm,
        [Description("BitRate")]
        BitRate,
        [Description("Bandwidth")]
        Bandwidth,
        [Description("Mark")]
        Mark,
        [Description("SampleRate")]
        SampleRate,
        [Description("Filter Type")]
        FilterType,
        [Description("Frequency1")]
        Frequency1,
        [Description("Frequency2")]
        Frequency2,
        /// <summary>
        /// The Gain1 and Gain2 keys return the same 41-step list from OptionTree.
        /// </summary>
        [Description("Gain1")]
        Gain1,
        [Description("Gain2")]
        Gain2,

        [Description("Selected Items")]
        SelectedItems,
        [Description("IsSelected")]
        IsSelected,
    }
}
