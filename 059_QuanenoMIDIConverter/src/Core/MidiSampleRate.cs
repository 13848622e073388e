/*
 * Sample rates in hertz; each member's value equals the rate in its name.
 */
namespace Quaneno.MIDIConverter.Core
{
    enum MidiSampleRate
    {
        SP_32000 = 32000,
        SP_24000 = 24000,
        SP_16000 = 16000,
        SP_12000 = 12000,
    }
}
