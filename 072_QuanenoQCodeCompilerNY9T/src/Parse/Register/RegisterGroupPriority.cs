/*
 * Priority levels for register groups, with explicit values. SPI is 24, MIDI_20 to MIDI_B0 run
 * from 23 to 14, then PRIORITY 13, ALIGN10 12, PAGE0 11, P10 down to P1, and NONE -1. No member
 * has the value 0.
 */
namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
    enum RegisterGroupPriority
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
        NONE = -1,
    }
}
