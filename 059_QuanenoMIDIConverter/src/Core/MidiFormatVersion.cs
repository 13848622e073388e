/*
 * Versions are stored as hundreds, so V3 is 300.
 */
namespace Quaneno.MIDIConverter.Core
{
    public enum MidiFormatVersion
    {
        V1 = 100,
        V2 = 200,
        V3 = 300,
        V4 = 400,
        V5 = 500,
    }
}
