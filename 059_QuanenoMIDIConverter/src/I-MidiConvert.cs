/*
 * Shared types for MIDI conversion. They cover a visitor over the parts of an instrument table,
 * ADSR modes, warning and error messages, sub-patch PCM/DPCM modes, result kinds and end codes.
 * The message enums keep their text in Description attributes as composite format strings to be
 * filled with arguments.
 */
using System.ComponentModel;
using Quaneno.Audio.Midi;
using Quaneno.QFile;
using Quaneno.Audio.Idb2;


namespace Quaneno.MIDIConverter
{
    /// <summary>
    /// There is one Visit method per kind of table node, including the nested Instrument,
    /// PatchTable, EnvTable, HeadTable and TailTable types and the separate FreqTable.
    /// </summary>
    internal interface IInstrumentTableVisitor
    {
        void VisitInstrumentTable(InstrumentTable instTable);
        void VisitInstrument(InstrumentTable.Instrument instrument);
        void VisitPatchTable(InstrumentTable.PatchTable patchTable);
        void VisitFreqTable(FreqTable freqTable);
        void VisitEnvTable(InstrumentTable.EnvTable envTable);
        void VisitHeadTable(InstrumentTable.HeadTable headTable);
        void VisitTailTable(InstrumentTable.TailTable tailTable);
    }
    internal enum ADSRMode : int
    {
        AD = 0,
        SR = 1,
        ADSR = 2
    }
    internal enum MidiWarningMessageEnum : int
    {
        /// <summary>
        /// The placeholder count differs per member. Warning002 takes three arguments (note,
        /// timbre, sub-patch), while Warning004 takes one.
        /// </summary>
        [Description("Note [{0}] is ignored, because the length of the note is 0.")]
        Warning000 = 0,
        [Description("The Length of note [{0}] is less than 6 ticks.")]
        Warning001,
        [Description("Note [{0}] is out of Timbre [{1}] SubPatch [{2}] synthesizing range, and is ignored.")]
        Warning002,
        [Description("The recommended note range for Timbre [{0}] SubPatch [{1}] is \"C1~{2}\" to ensure a better synthesizing result.")]
        Warning003,
        [Description("Number of notes exceeds maximum {0} channels.")]
        Warning004,
    }
    public enum MidiErrorMessageEnum : int
    {
        /// <summary>
        /// {1} appears twice, so a single timbre argument fills both places.
        /// </summary>
        [Description("Note [{0}] is not defined in Timbre[{1}], or Timbre [{1}] is not defined.")]
        Error000 = 0,
        [Description("Can't find {0} [{1}] in Idb File.")]
        Error001,
        [Description("The pitch {0} of timbre is not specified.")]
        Error002,
        [Description("Channel [{0}] doesn't set Instrument.")]
        Error003
    }

    public enum SubPatchMode : int
    {
        AllPCM = 0,
        H_DPCM_T_PCM = 1,
        H_PCM_T_DPCM = 2,
        AllDPCM = 3
    }

    public enum ResultType : int
    {
        /// <summary>
        /// None is 0, so a default ResultType reads as None.
        /// </summary>
        None = 0,
        Error = 1,
        Warning = 2
    }

    #region End code

    /// <summary>
    /// The explicit hex values 0x0 to 0x4 fix each code's number independently of member order.
    /// </summary>
    public enum EndCodeType : int
    {
        NoteStart = 0x0,
        NoteEnd = 0x1,
        BarEndContinue = 0x2,
        BarEnd = 0x3,
        MusicFileEnd = 0x4
    }
    #endregion

}
