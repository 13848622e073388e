/*
 * Names the compressed formats a decoder can be selected by.
 */
namespace Quaneno.Audio.Decode.NX1 {
    public enum DecodeType {
        Subband,
        CELP,
        uLaw,
        PCM,
        ADPCM,
        Subband2,
        ADM,
        SubbandAdj
    }
}
