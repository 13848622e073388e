/*
 * Common contract: each decoder turns a configuration into a DecodingResult.
 */
namespace Quaneno.Audio.Decode.NX1.Core {
    internal interface IDecode {
        DecodingResult Decode(NX1DecodingConfigure configure);
    }
}
