/*
 * Target chip series; UNKNOWN is -1, so the known series count up from zero.
 */
namespace Quaneno.MIDIConverter.Core
{
    public enum MidiChipSeries
    {
        UNKNOWN = -1,
        NY7A = 0,
        NY7B_C = 1,
        NX1 = 2,
        NX1EF = 3
    }
}
