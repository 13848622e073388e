/*
 * Holds the settings for the Subband target of the non-SPI variant. The constructors forward the
 * bandwidth, factor, split, noise filter, header, loop, global configuration, software IO
 * configuration, output stream provider and cancellation token to the base class. They then run
 * Verify, which throws when VC3Z does not accept the factor or the bandwidth for Subband. DC
 * removal is fixed on. Silence reflects a SubbandSilence value parsed by SubAnalyzeConfigure and
 * stays false until a parse succeeds.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// 子帶架構壓縮配置
    /// </summary>
    public class NX1SubbandEncodingConfigure : AbstractNX1SubbandEncodingConfigure {
        /// <summary>
        /// Backs Silence. It changes only when SubAnalyzeConfigure finds a SubbandSilence value
        /// that parses as a boolean.
        /// </summary>
        private bool _silence;
        /// <summary>
        /// Bandwidth is the second parameter here, ahead of factor, which is the reverse of the SPI
        /// subband constructors. The defaults are _4000 and Eighth_1st, and both still go through
        /// Verify.
        /// </summary>
        public NX1SubbandEncodingConfigure(string filePath,
                                    VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth._4000,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Eighth_1st,
                                    bool split = false,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    bool hasHeader = true,
                                    bool loop = false,
                                    byte[] globalVoiceEncodingConfigure = null,
                                    QioConfigure softwareQioConfigure = null,
                                    IOutputStreamProvider outputStreamProvider = null,
                                    System.Threading.CancellationToken cancellationToken = default
                                                ) : base(filePath,
                                                         bandwidth,
                                                         factor,
                                                         split,
                                                         noiseFilterEq,
                                                         noiseFilterEqValue,
                                                         hasHeader,
                                                         loop,
                                                         globalVoiceEncodingConfigure,
                                                         softwareQioConfigure,
                                                         outputStreamProvider,
                                                         cancellationToken) {
            // Both constructors end here with the same checks. Whatever the input source, an
            // unsupported factor or bandwidth throws before the object is returned.
            Verify();

        }
        public NX1SubbandEncodingConfigure(IRawAudioSource source,
                                    VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth._4000,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Eighth_1st,
                                    bool split = false,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    bool hasHeader = true,
                                    bool loop = false,
                                    byte[] globalVoiceEncodingConfigure = null,
                                    QioConfigure softwareQioConfigure = null,
                                    IOutputStreamProvider outputStreamProvider = null,
                                    System.Threading.CancellationToken cancellationToken = default
                                                ) : base(source,
                                                        bandwidth,
                                                         factor,
                                                         split,
                                                         noiseFilterEq,
                                                         noiseFilterEqValue,
                                                         hasHeader,
                                                         loop,
                                                         globalVoiceEncodingConfigure,
                                                         softwareQioConfigure,
                                                         outputStreamProvider,
                                                        cancellationToken) {
            Verify();
        }

        private void Verify() {
            // The check uses the Subband file type, so a factor accepted for Subband2 is not
            // assumed valid here.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.VC3Z, Factor, TargetFileType))
                throw new System.Exception("set factor not support this function.");
            // Evaluated only after the factor passes. Its failure message differs from the factor
            // one, which tells the caller which value was rejected.
            if (!VoiceEncodingBandwidthFactory.IsVoiceEncodingBandwidthSupport(ChipSeries.VC3Z, Bandwidth, TargetFileType))
                throw new System.Exception("set bandwidth value not support this function.");
        }
        internal sealed override TargetFileType TargetFileType => TargetFileType.Subband;

        /// <summary>
        /// Always on, whatever options are given.
        /// </summary>
        public override bool RemoveDC => true;

        /// <summary>
        /// False until SubAnalyzeConfigure has stored a parsed value.
        /// </summary>
        public override bool Silence => _silence;
        internal override bool SubAnalyzeConfigure(XElement element) {
            // When no SubbandSilence value is found, the method returns false and the earlier
            // silence setting is kept.
            if (!TryParse(element, "SubbandSilence", out var sStr))
                return false;
            // Accepts "true" or "false" in any case, with surrounding spaces trimmed. For example,
            // "True" sets silence on, while "on" returns false without touching _silence.
            if (!bool.TryParse(sStr, out var silence))
                return false;
            _silence = silence;
            return true;
        }
    }
}
