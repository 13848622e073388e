/*
 * Codec choices; their implicit values run from 0 for PCM to 5 for PCM8.
 */
namespace Quaneno.MIDIConverter.Core
{
    enum NX1Codec
    {
        PCM,

        ADPCM,

        ADPCM_PCM,

        uLAW,

        uLaw_PCM,

        PCM8,
    }
}
