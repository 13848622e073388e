/*
 * Answers whether an audio file can be encoded for a chip series. It wraps the path in that
 * series' file configuration and hands it to VoiceEncodeManager.IsFileSupport. Also exposes fixed
 * lists of NX1 algorithms and a QIO flag.
 */
namespace Quaneno.VoiceEncoder.Core.Factory {
    using System;
    using Quaneno.Audio.Encode;

    public static class EncodeFactory {
        public static bool IsSupportFile(string path, ChipSeries chipSeries) {
            try {
                switch (chipSeries) {
                    case ChipSeries.NY2:
                        return VoiceEncodeManager.IsFileSupport(new NY2FileConfig(path));
                    case ChipSeries.NY3:
                        return VoiceEncodeManager.IsFileSupport(new NY3FileConfig(path));
                    // The default label shares the NY4 branch, so an unrecognized series is
                    // checked with an NY4 configuration instead of failing.
                    default:
                    case ChipSeries.NY4:
                        return VoiceEncodeManager.IsFileSupport(new NY4FileConfig(path, true));
                    case ChipSeries.NY5:
                        return VoiceEncodeManager.IsFileSupport(new NY5FileConfig(path, true, true));
                    case ChipSeries.IxbeZo:
                        return VoiceEncodeManager.IsFileSupport(new IxbeZoFileConfig(path, true));
                    case ChipSeries.NY6:
                        return VoiceEncodeManager.IsFileSupport(new NY6FileConfig(path, true));
                    case ChipSeries.VALRATRA:
                        return VoiceEncodeManager.IsFileSupport(new NY7FileConfig(path, true));
                    case ChipSeries.NX1:
                        return VoiceEncodeManager.IsFileSupport(new NX1FileConfig(path, true, true));
                }
            }
            catch (Exception ex) {
                // Rethrows as a plain Exception with the same message and the original exception
                // as InnerException, so a caller looking for a specific exception type must
                // inspect InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Each read of these array properties returns a new array, so a caller that modifies the
        /// result changes nothing for later callers.
        /// </summary>
        public static Quaneno.Core.VoiceEncodingAlgorithm[] NX1_SUPPORT_LOOP_ALGORITHM => new Quaneno.Core.VoiceEncodingAlgorithm[] {
            Quaneno.Core.VoiceEncodingAlgorithm.ForSubband,
            Quaneno.Core.VoiceEncodingAlgorithm.ForSubbandW,
        };

        /// <summary>
        /// Holds the same two algorithms as NX1_SUPPORT_LOOP_ALGORITHM, as a separate array.
        /// </summary>
        public static Quaneno.Core.VoiceEncodingAlgorithm[] NX1_SUBBAND_ALGORITHM => new Quaneno.Core.VoiceEncodingAlgorithm[]{
            Quaneno.Core.VoiceEncodingAlgorithm.ForSubband,
            Quaneno.Core.VoiceEncodingAlgorithm.ForSubbandW,
        };

        /// <summary>
        /// The NX1 algorithms that NX1EncodeGenerater encodes with a QIO configure: both subband
        /// coders and the sample-bit (VNX) coders. CELP is encoded without QIO.
        /// </summary>
        public static Quaneno.Core.VoiceEncodingAlgorithm[] NX1_SUPPORT_QIO_ALGORITHM => new Quaneno.Core.VoiceEncodingAlgorithm[] {
            Quaneno.Core.VoiceEncodingAlgorithm.Subband_Float,
            Quaneno.Core.VoiceEncodingAlgorithm.Subband_Float2,
            Quaneno.Core.VoiceEncodingAlgorithm.Quantization4,
            Quaneno.Core.VoiceEncodingAlgorithm.ADPCM,
        };

        /// <summary>
        /// Fixed to true; nothing here changes it.
        /// </summary>
        public static bool NX1_SUPPORT_QIO => true;
    }
}
