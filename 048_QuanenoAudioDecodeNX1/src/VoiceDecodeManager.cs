/*
 * Public entry point that picks the decoder for the configured type and returns its result,
 * turning any exception into a failure result.
 */
namespace Quaneno.Audio.Decode.NX1 {
    using Quaneno.Audio.Decode.NX1.Core;
    using Quaneno.Audio.Decode.NX1.Factory;

    

    /// <summary>
    /// Voice Decode Manager
    /// </summary>
    public static class VoiceDecodeManager {
        /// <summary>
        /// Decode
        /// </summary>
        /// <param name="configure">configure</param>
        /// <returns>IDecodingResult</returns>
        public static IDecodingResult Decode(NX1DecodingConfigure configure) {
            try {
                // For an unknown type GetDecode returns null, and calling Decode on that null
                // throws, which lands in the catch.
                return DecodeFactory.GetDecode(configure.DecodeType).Decode(configure);
            } catch {
                return new DecodingResult {
                           Success = false
                       };
            }

        }
    }
}
