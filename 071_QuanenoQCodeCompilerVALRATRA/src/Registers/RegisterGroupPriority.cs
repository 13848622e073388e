/*
 * Values run from SPI = 24 down to P1 = 1 in steps of one, with NONE = -1 below them all. The
 * value 0 has no name, so default(RegisterGroupPriority) matches no member.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    internal enum RegisterGroupPriority
    {
        SPI = 24,
        MIDI_20 = 23,
        MIDI_30 = 22,
        MIDI_40 = 21,
        MIDI_50 = 20,
        MIDI_60 = 19,
        MIDI_70 = 18,
        MIDI_80 = 17,
        MIDI_90 = 16,
        MIDI_A0 = 15,
        MIDI_B0 = 14,
        PRIORITY = 13,
        ALIGN10 = 12,
        PAGE0 = 11,
        P10 = 10,
        P9 = 9,
        P8 = 8,
        P7 = 7,
        P6 = 6,
        P5 = 5,
        P4 = 4,
        P3 = 3,
        P2 = 2,
        P1 = 1,
        /// <summary>
        /// NONE is the only negative value, so it orders below every named priority when values are
        /// compared as integers.
        /// </summary>
        NONE = -1
    }
}
