/*
 * Names the column kinds, each with a Description attribute holding its display text. Members have
 * no explicit values, so they number from zero in declaration order, and inserting or reordering
 * members changes the number of every member that follows. OKY, O1 to O5 and PA0 to PB3 are the
 * keys that the collection maps pair with pin types.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum ColumnType
    {
        [Description("Step")]
        Step,
        [Description("Sentence")]
        Sentence,
        [Description("Order")]
        Order,
        [Description("Section")]
        Section,
        [Description("Play Speed")]
        PlaySpeed,
        [Description("OKY")]
        OKY,
        [Description("O1")]
        O1,
        [Description("O2")]
        O2,
        [Description("O3")]
        O3,
        [Description("O4")]
        O4,
        [Description("O5")]
        O5,

        [Description("OUT3")]
        OUT3,
        [Description("OUT4")]
        OUT4,
        [Description("Invert")]
        Invert,

        

        [Description("PA0")]
        PA0,
        [Description("PA1")]
        PA1,
        [Description("PA2")]
        PA2,
        [Description("PA3")]
        PA3,

        [Description("PB0")]
        PB0,
        [Description("PB1")]
        PB1,
        [Description("PB2")]
        PB2,
        [Description("PB3")]
        PB3,

        [Description("PC2")]
        PC2,
        

        [Description("Sec")]
        Sec,
        [Description("Voice File")]
        VoiceFile,

        /// <summary>
        /// The display text is the abbreviation SR, not the member name.
        /// </summary>
        [Description("SR")]
        SampleRate,

        [Description("Factor")]
        Factor,
        [Description("Rom Size")]
        RomSize,

        [Description("Voice Time")]
        VoiceTime,

        [Description("Mute")]
        Mute,
        [Description("Mute Time")]
        MuteTime,
    }
}
