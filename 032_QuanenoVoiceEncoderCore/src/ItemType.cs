/*
 * Names the items covering chip limits, factors, sections, steps, encoding options, Info_ entries,
 * demo settings and devices, and each item has a display label in its Description attribute.
 * Labels are not unique: Loop and Info_Loop, for example, share one. Mapping a label back to a
 * member can therefore pick the wrong member, so look members up by name.
 */
using System;
using System.ComponentModel;

namespace Quaneno.VoiceEncoder.Core
{
    public enum ItemType
    {
        /// <summary>
        /// Only this label ends with a colon; DemoChipSeries and DemoBody use "IC Body" without
        /// one.
        /// </summary>
        [Description("IC Body:")]
        ICBody,
        [Description("Max Section Count")]
        MAXSectionCount,
        [Description("Max Sentence Count")]
        MAXSentenceCount,
        [Description("Max Step Count")]
        MAXStepCount,
        [Description("PlaySpeed")]
        PlaySpeed,
        [Description("NY4, NY5, NY6 Factor")]
        Factor,
        [Description("NY6 Factor")]
        NY6Factor,
        [Description("VALRATRA Factor")]
        NY7Factor,
        [Description("NX1 Factor")]
        NX1Factor,
        [Description("Mute Section")]
        SectionMute,
        [Description("Section Path")]
        SectionPath,
        [Description("Section PlaySpeed")]
        SectionPlaySpeed,
        [Description("Remove Section")]
        RemoveSection,
        [Description("Voice Section")]
        VoiceSection,
        [Description("Midi Section")]
        MidiSection,
        [Description("Step Section")]
        StepSection,
        [Description("Step Time")]
        StepTime,
        [Description("Step MixCtrl")]
        StepMixCtrl,
        /// <summary>
        /// The label reads "Step Time Length" although the member is StepMuteLength, so search by
        /// member name rather than by label.
        /// </summary>
        [Description("Step Time Length")]
        StepMuteLength,
        [Description("Option")]
        Option,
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
        /// <summary>
        /// Each Info_ member repeats the label of its plain counterpart (Loop, Split, PCT, AD5,
        /// Noise Filter, Mark), except Info_HardwarePWM, which has no plain counterpart.
        /// </summary>
        [Description("Loop")]
        Info_Loop,
        [Description("Split")]
        Info_Split,
        [Description("PCT")]
        Info_PCT,
        [Description("AD5")]
        Info_AD5,
        [Description("Noise Filter")]
        Info_NoiseFilter,
        [Description("Mark")]
        Info_Mark,
        [Description("HW PWM")]
        Info_HardwarePWM,
        [Description("Command")]
        Command,
        [Description("Sentence Type")]
        SentenceType,
        /// <summary>
        /// DemoChipSeries and DemoBody share the same label, so they display identically.
        /// </summary>
        [Description("IC Body")]
        DemoChipSeries,
        [Description("IC Body")]
        DemoBody,
        [Description("Voice Output")]
        DemoVoiceOutput,
        [Description("PP Gain")]
        DemoPpGain,
        [Description("CH Mode")]
        DemoChMode,
        [Description("Volume")]
        DemoVolume,
        [Description("High Clock Frequency")]
        DemoHighClockFrequency,
        [Description("PWM Current")]
        DemoPWM,
        [Description("Speaker")]
        DemoSpeaker,
        [Description("Interpolation")]
        DemoInterpolation,
        [Description("Bin File")]
        DemoExport,
        [Description("Voltage Supply")]
        DemoVoltageSupply,
        [Description("Devices")]
        Devices,
    }
}
