/*
 * NX1 encode function numbers, each set explicitly from 0 to 12, so reordering the members leaves
 * every value unchanged.
 */
namespace Quaneno.Audio.Encode.NX1
{
    internal enum EncodeFunctionType
    {
        Midi_Decode = 0,
        ADPCM_Encode = 1,
        Crossfader = 2,
        Subband_Encode_Loop = 3,
        Celp_Encode = 4,
        PCM_Encode = 5,
        ULaw_Encode = 6,
        Subband_Encode_Short = 7,
        Subband2_Encode_Loop = 8,
        Subband2_Encode_Short = 9,
        Subband_Encode = 10,
        Subband2_Encode = 11,
        ADM_Encode = 12,
    }
}
