/*
 * Codes that the converter reports, each with its English text in a Description attribute. Most
 * MessageCode texts have a quoted {0} slot for a name, while W0001 and W0002 take a pitch in {0}
 * and {1}. MidiFile.Open throws CANCEL_ENCODING wrapped in a FaultException when its cancellation
 * token fires. NY2MessageTypes marks a message as a warning or an error.
 */
using Quaneno.Util;

namespace Quaneno.MIDIConverter.NY2
{
    public enum MessageCode
    {
        [System.ComponentModel.Description("OK")]
        OK = 0x0000,

        [System.ComponentModel.Description("\"{0}\" is not quantized. It may cause some difference in beat length after encoding.")]
        NOTQUANTIZE = 0x0001,

        [System.ComponentModel.Description("Error opening midi file:  \"{0}\".")]
        OPENEDMIDIFAILED = 0x0002,

        [System.ComponentModel.Description("\"{0}\" contains no track.")]
        NOTRACK = 0x0003,

        [System.ComponentModel.Description("\"{0}\" contains no notes.")]
        NONOTE = 0x0004,

        [System.ComponentModel.Description("\"{0}\" contains more than 2 tracks.")]
        OVER2TRACKS = 0x0005,

        [System.ComponentModel.Description("There are 2 note events occurred simultaneously in  \"{0}\".")]
        BeatLengthZero = 0x0006,

        [System.ComponentModel.Description("\"{0}\" may sound different:")]
        WarningMsgs = 0x0007,

        [System.ComponentModel.Description("Can not insert Combine mark in the first note of any track!")]
        NotCombineInFirstNote = 0x0008,

        [System.ComponentModel.Description("Session cancelled!")]
        CANCEL_ENCODING = 0x0009,

        [System.ComponentModel.Description("Encoding midi file \"{0}\" error.")]
        MIDI_ENCODING_ERROR = 0x000A,
    }

    /// <summary>
    /// Values start at zero, so each warning's number is one more than its value: W0001 is 0x0000.
    /// </summary>
    enum WarningCode
    {
        [System.ComponentModel.Description("This note [pitch={0}({1})] is not converted, because there is a note at the same time that pitch is higher than it.")]
        W0001 = 0x0000,

        [System.ComponentModel.Description("The note [pitch={0}({1})] is not converted, because it overlaps the next note.")]
        W0002 = 0x0001,

        /// <summary>
        /// W0003 has no placeholder, so it formats the same for any file.
        /// </summary>
        [System.ComponentModel.Description("The MIDI can not be converted, because there is note's beat length is 0.")]
        W0003 = 0x0002
    }

    public enum NY2MessageTypes
    {
        Warning,
        Error,
    }
}
