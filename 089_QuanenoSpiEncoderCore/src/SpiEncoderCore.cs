/*
 * Holds shared definitions for the encoder core: a generic old/new value-change delegate, enums
 * whose Description attributes carry display text, and the per-chip-series contract.
 * IChipSeriesDefinition bundles what a chip series supplies: options, rules tables, project
 * readers and writers, bin generation, and audio encoding and decoding configuration. iTextTree
 * maps a value to text.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.Tools;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Contravariant in T, so a handler written for a base type can be assigned where a handler for
    /// a derived type is expected.
    /// </summary>
    public delegate void ValueChangedEventHandle<in T>(T oldValue, T newValue);

    /// <summary>
    /// Values are implicit: UserDefinition is 0, the nine reserved entries run 6 to 14, and Voice,
    /// Midi and Action are 15, 16 and 17, so inserting a member shifts every later value.
    /// </summary>
    public enum UserDefinedSectionTypes : int
    {
        [Description("User")]
        UserDefinition,
        [Description("CVR")]
        CVR,
        [Description("Record")]
        Record,
        [Description("VoiceTag")]
        VoiceTag,
        [Description("LEDStrip")]
        LEDStrip,
        [Description("Storage")]
        Storage,
        [Description("Reserved One")]
        ReservedOne,
        [Description("Reserved Two")]
        ReservedTwo,
        [Description("Reserved Three")]
        ReservedThree,
        [Description("Reserved Four")]
        ReservedFour,
        [Description("Reserved Five")]
        ReservedFive,
        [Description("Reserved Six")]
        ReservedSix,
        [Description("Reserved Seven")]
        ReservedSeven,
        [Description("Reserved Eight")]
        ReservedEight,
        [Description("Reserved Nine")]
        ReservedNine,

        [Description("Voice")]
        Voice,
        [Description("MIDI")]
        Midi,

        [Description("Action")]
        Action,
    }

    /// <summary>
    /// Each value is the Description period in microseconds, with SU63's 62.5 rounded to 63.
    /// </summary>
    public enum TimeBaseType : int
    {
        [Description("0.0625 ms")]
        SU63 = 63,
        [Description("0.25 ms")]
        SU250 = 250,
        [Description("0.256 ms")]
        SU256 = 256,
        [Description("1 ms")]
        SU1000 = 1000,
        [Description("1.024 ms")]
        SU1024 = 1024,
    }
    /// <summary>
    /// Explicit values keep each output type's number fixed whatever the member order.
    /// </summary>
    public enum VoiceOutputTypes : int
    {
        [Description("PWM+DAC")]
        PWM_DAC = 0,
        [Description("Push-Pull")]
        Push_Pull = 1,
        [Description("DAC")]
        DAC = 2,
        [Description("PWM")]
        PWM = 3,
    }
    /// <summary>
    /// Values are implicit and start at 0, one below the displayed level: Volume01 is 0 and
    /// Volume15 is 14.
    /// </summary>
    public enum VolumeTypes : int
    {
        [Description("1")]
        Volume01,
        [Description("2")]
        Volume02,
        [Description("3")]
        Volume03,
        [Description("4")]
        Volume04,
        [Description("5")]
        Volume05,
        [Description("6")]
        Volume06,
        [Description("7")]
        Volume07,
        [Description("8")]
        Volume08,
        [Description("9")]
        Volume09,
        [Description("10")]
        Volume10,
        [Description("11")]
        Volume11,
        [Description("12")]
        Volume12,
        [Description("13")]
        Volume13,
        [Description("14")]
        Volume14,
        [Description("15")]
        Volume15,
    }
    public enum SpeakerTypes : int
    {
        [Description("4Ω")]
        Ohm4,
        [Description("8Ω")]
        Ohm8,
        [Description("16Ω")]
        Ohm16,
    }
}

namespace Quaneno.SpiEncoder.Core.Collection
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly.
    /// </summary>
    interface IChipSeriesDefinition
    {
        IOption InformationOptions(Rules.RulesTable ruleTable);
        OptionTree OptionTree { get; }
        CollectionText OptionText { get; }
        ChipSeries InitialICBody { get; }
        ChipFamily ChipFamily { get; }
        String FullName { get; }

        string Record(Voice_Section section, string voiceEncodingConfig);
        IBinFileGenerate BinGenerate { get; }
        IOption<Voice_Section> Option(Voice_Section section, Rules.RulesTable ruleTable);

        Abstract_SpiEncoderProjectReader ProjectReader { get; }
        Abstract_SpiEncoderProjectWriter ProjectWriter { get; }

        /// <summary>
        /// Both take the project as input, unlike the parameterless getters above.
        /// </summary>
        Rules.RulesTable RulesTable(SpiEncoderProject project);
        Abstract_ProjectHelper ProjectHelper(SpiEncoderProject project);
        AbstractDemoWriter DemoWriter { get; }
        Audio.Encode.IFileConfig VoiceFileSupportConfig(string filePath);

        /// <summary>
        /// Both take the encode ROM size and return a size for one section kind.
        /// </summary>
        int VoiceSectionRomSize(int encodeRomSize);
        int MidiSectionRomSize(int encodeRomSize);

        /// <summary>
        /// Building the encoding configuration accepts a cancellation token, while the decoding
        /// counterpart below takes none.
        /// </summary>
        Audio.Encode.IEncodingConfigure GenerateEncodingConfigure(Voice_Section section, System.Threading.CancellationToken cancellationToken);
        Audio.Decode.IDecodingConfigure GenerateDencodingConfigure(Voice_Section section);

        int VoiceOutputMask { get; }
    }

    /// <summary>
    /// GetText is generic over the value type, so any value, enum or otherwise, can be passed.
    /// </summary>
    public interface iTextTree
    {
        string GetText<T>(T value);
    }
}
