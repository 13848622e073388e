/*
 * Names each option and section setting a project can have, and gives every member a
 * DescriptionAttribute text that code reads back through reflection. No member sets a value, so
 * members are numbered 0, 1, 2 and on in declaration order. Moving or inserting a member renumbers
 * every member after it, and any number already stored for a later member would then read as a
 * different one. Several members share one Description, so the text alone may stand for more than
 * one member.
 */
using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Every option of a project, one member each; the rules tables, the option lists and the
    /// display texts are all keyed by these members. The Description is the fallback label when
    /// no localized text exists.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// As the first member, Option has the value 0, which is also what default(ItemType) and an
        /// unset ItemType field hold.
        /// </summary>
        [Description("Option")]
        Option,
        [Description("IC Body")]
        ICBody,
        [Description("Chip Series")]
        DemoChipSeries,
        [Description("Body")]
        DemoBody,
        [Description("SPI Flash Size")]
        SPIFlashSize,
        [Description("Export")]
        DemoExport,
        [Description("Pairing Code")]
        PairingCode,
        [Description("N25Q Series Only")]
        N25QSeriesOnly,
        [Description("Anti Copy")]
        AntiCopy,
        /// <summary>
        /// The limit members mix MAX and Max in their names. Enum.Parse is case-sensitive unless
        /// told otherwise, so names built from text must match each spelling exactly.
        /// </summary>
        [Description("Max Section Count")]
        MAXSectionCount,
        [Description("Max Sentence Count")]
        MAXSentenceCount,
        [Description("Max Step Count")]
        MAXStepCount,
        [Description("Max Mute")]
        MaxMute,
        [Description("Max Mark")]
        MaxMark,
        [Description("Max Alignment")]
        MaxAlignment,
        [Description("Max Padding")]
        MaxPadding,
        /// <summary>
        /// The members from DemoVoiceOutput to DemoInterpolation share the Demo prefix, and their
        /// labels leave it out.
        /// </summary>
        [Description("Voice Output")]
        DemoVoiceOutput,
        [Description("Channel Mode")]
        DemoChMode,
        [Description("Volume")]
        DemoVolume,
        [Description("PWM")]
        DemoPWM,
        [Description("PP Gain")]
        DemoPpGain,
        [Description("Speaker")]
        DemoSpeaker,
        [Description("Voltage Supply")]
        DemoVoltageSupply,
        [Description("High Clock Frequency")]
        DemoHighClockFrequency,
        [Description("SPI Access Mode")]
        DemoSPIAccessMode,
        [Description("Interpolation")]
        DemoInterpolation,
        [Description("Section")]
        Section,
        [Description("Section Mute")]
        SectionMute,
        [Description("Section Mark")]
        SectionMark,
        [Description("Section Play Speed")]
        SectionPlaySpeed,
        [Description("Play Speed")]
        PlaySpeed,
        [Description("Sentence")]
        Sentence,
        [Description("Step Section")]
        StepSection,
        [Description("Remove Section")]
        RemoveSection,
        [Description("Factor")]
        Factor,
        /// <summary>
        /// FactorNY6, FactorVALRATRA and FactorNX1 carry the same three labels as NY6Factor,
        /// NY7Factor and NX1Factor below. A lookup from label back to member therefore cannot
        /// separate the members of each pair.
        /// </summary>
        [Description("NY6 Factor")]
        FactorNY6,
        [Description("VALRATRA Factor")]
        FactorVALRATRA,
        [Description("NX1 Factor")]
        FactorNX1,
        [Description("NY6 Factor")]
        NY6Factor,
        /// <summary>
        /// NY7Factor shows the same label as FactorVALRATRA.
        /// </summary>
        [Description("VALRATRA Factor")]
        NY7Factor,
        [Description("NX1 Factor")]
        NX1Factor,
        [Description("Algorithm")]
        Algorithm,
        [Description("Bandwidth")]
        Bandwidth,
        [Description("Bit Rate")]
        BitRate,
        [Description("Noise Filter")]
        NoiseFilter,
        [Description("Optimizer")]
        Optimizer,
        [Description("Mark")]
        Mark,
        [Description("Play Loop")]
        PlayLoop,
        [Description("QIO Number")]
        QIONumber,
        [Description("Tone File")]
        ToneFile,
        [Description("Time Base")]
        TimeBase,
        [Description("VR Adapt")]
        VRAdapt,
        [Description("VR RAM Saving")]
        VRRAMSaving,
        [Description("Format")]
        Format,
        [Description("File Color Order")]
        FileColorOrder,
        [Description("Propell Header Default")]
        PropellHeaderDefault,
        [Description("Propell Header Length")]
        PropellHeaderLength,
        /// <summary>
        /// Most section kinds form a group: the plain section member first, then its settings in
        /// alphabetical order, then Alignment and Padding members whose names carry an underscore.
        /// </summary>
        [Description("Voice Section")]
        VoiceSection,
        [Description("Voice Section Algorithm")]
        VoiceSectionAlgorithm,
        [Description("Voice Section Alignment")]
        VoiceSectionAlignment,
        [Description("Voice Section Bandwidth")]
        VoiceSectionBandwidth,
        [Description("Voice Section Bit Rate")]
        VoiceSectionBitRate,
        [Description("Voice Section Factor")]
        VoiceSectionFactor,
        [Description("Voice Section Factor NX1")]
        VoiceSectionFactorNX1,
        [Description("Voice Section Factor NY6")]
        VoiceSectionFactorNY6,
        [Description("Voice Section Factor VALRATRA")]
        VoiceSectionFactorVALRATRA,
        [Description("Voice Section Loop")]
        VoiceSectionLoop,
        [Description("Voice Section Mark")]
        VoiceSectionMark,
        [Description("Voice Section Noise Filter")]
        VoiceSectionNoiseFilter,
        [Description("Voice Section Optimizer")]
        VoiceSectionOptimizer,
        [Description("Voice Section Padding")]
        VoiceSectionPadding,
        [Description("Voice Section Path")]
        VoiceSectionPath,
        [Description("Voice Section QIONumber")]
        VoiceSectionQIONumber,
        /// <summary>
        /// VoiceSection_Alignment and VoiceSectionAlignment differ only by the underscore yet carry
        /// the same label. The same holds for every underscore Alignment and Padding pair below.
        /// </summary>
        [Description("Voice Section Alignment")]
        VoiceSection_Alignment,
        [Description("Voice Section Padding")]
        VoiceSection_Padding,
        [Description("MIDI Section")]
        MidiSection,
        [Description("MIDI Section Alignment")]
        MidiSectionAlignment,
        [Description("MIDI Section Padding")]
        MidiSectionPadding,
        [Description("MIDI Section Path")]
        MidiSectionPath,
        [Description("MIDI Section Alignment")]
        MidiSection_Alignment,
        [Description("MIDI Section Padding")]
        MidiSection_Padding,
        [Description("Action Section")]
        ActionSection,
        [Description("Action Section Action File Color Order")]
        ActionSectionActionFileColorOrder,
        [Description("Action Section Action Format")]
        ActionSectionActionFormat,
        [Description("Action Section Alignment")]
        ActionSectionAlignment,
        [Description("Action Section Padding")]
        ActionSectionPadding,
        [Description("Action Section Path")]
        ActionSectionPath,
        [Description("Action Section Alignment")]
        ActionSection_Alignment,
        [Description("Action Section Padding")]
        ActionSection_Padding,
        [Description("User Defined Section")]
        UserDefinedSection,
        [Description("User Defined Section Alignment")]
        UserDefinedSectionAlignment,
        [Description("User Defined Section Padding")]
        UserDefinedSectionPadding,
        [Description("User Defined Section Path")]
        UserDefinedSectionPath,
        [Description("User Defined Section Alignment")]
        UserDefinedSection_Alignment,
        [Description("User Defined Section Padding")]
        UserDefinedSection_Padding,
        [Description("Cyberon Voice Recognition Section")]
        CyberonVoiceRecognitionSection,
        [Description("Cyberon Voice Recognition Section Alignment")]
        CyberonVoiceRecognitionSectionAlignment,
        [Description("Cyberon Voice Recognition Section Padding")]
        CyberonVoiceRecognitionSectionPadding,
        [Description("Cyberon Voice Recognition Section Path")]
        CyberonVoiceRecognitionSectionPath,
        [Description("Cyberon Voice Recognition Section Alignment")]
        CyberonVoiceRecognitionSection_Alignment,
        [Description("Cyberon Voice Recognition Section Padding")]
        CyberonVoiceRecognitionSection_Padding,
        /// <summary>
        /// LEDStringSection and LEDStripSection are separate groups, and the string group has only
        /// a Path member.
        /// </summary>
        [Description("LED String Section")]
        LEDStringSection,
        [Description("LED String Section Path")]
        LEDStringSectionPath,
        [Description("LED Strip Section")]
        LEDStripSection,
        [Description("LED Strip Section Alignment")]
        LEDStripSectionAlignment,
        [Description("LED Strip Section Padding")]
        LEDStripSectionPadding,
        [Description("LED Strip Section Path")]
        LEDStripSectionPath,
        [Description("LED Strip Section Alignment")]
        LEDStripSection_Alignment,
        [Description("LED Strip Section Padding")]
        LEDStripSection_Padding,
        /// <summary>
        /// RecordSection, VoiceTagSection and StorageSection each have a single member, with no
        /// path, alignment or padding member.
        /// </summary>
        [Description("Record Section")]
        RecordSection,
        [Description("Voice Tag Section")]
        VoiceTagSection,
        [Description("Storage Section")]
        StorageSection,
        /// <summary>
        /// The nine reserved sections have one member each, but all of them share
        /// ReservedSectionPadding and ReservedSectionPath.
        /// </summary>
        [Description("Reserved One Section")]
        ReservedOneSection,
        [Description("Reserved Two Section")]
        ReservedTwoSection,
        [Description("Reserved Three Section")]
        ReservedThreeSection,
        [Description("Reserved Four Section")]
        ReservedFourSection,
        [Description("Reserved Five Section")]
        ReservedFiveSection,
        [Description("Reserved Six Section")]
        ReservedSixSection,
        [Description("Reserved Seven Section")]
        ReservedSevenSection,
        [Description("Reserved Eight Section")]
        ReservedEightSection,
        [Description("Reserved Nine Section")]
        ReservedNineSection,
        [Description("Reserved Section Padding")]
        ReservedSectionPadding,
        /// <summary>
        /// As the last member, ReservedSectionPath is the place where an added member leaves every
        /// existing value unchanged.
        /// </summary>
        [Description("Reserved Section Path")]
        ReservedSectionPath
    }
}
