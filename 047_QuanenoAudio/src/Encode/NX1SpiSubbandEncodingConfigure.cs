/*
 * Holds the settings for the Subband target of the SPI variant. The constructors forward the
 * input, factor, noise filter, bandwidth, IO channel, loop and cancellation values to the base
 * class, then call Verify. Verify throws when the factor or the bandwidth is not supported for
 * VC3Z with the Subband file type. DC removal is always on. Silence comes from a SubbandSilence
 * value that SubAnalyzeConfigure reads from an XML element, and it stays false until that read
 * succeeds.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// 子帶架構壓縮配置
    /// </summary>
    public class NX1SpiSubbandEncodingConfigure : AbstractNX1SpiSubbandEncodingConfigure {
        /// <summary>
        /// Backs Silence. Only SubAnalyzeConfigure writes it, and only after a value has parsed as
        /// a boolean.
        /// </summary>
        private bool _silence;
        public NX1SpiSubbandEncodingConfigure(string filePath,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Eighth_1st,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth._4000,
                                    bool enableQio = true,
                                    List<int> ioUsedChannel = null,
                                    bool fillChannel = false,
                                    bool loop = false,
                                    System.Threading.CancellationToken cancellationToken = default,
                                    byte[] globalVoiceEncodingConfigure = null
            ) : base(filePath,
                     factor,
                     noiseFilterEq,
                     noiseFilterEqValue,
                     bandwidth,
                     enableQio,
                     ioUsedChannel,
                     fillChannel,
                     loop,
                     globalVoiceEncodingConfigure,
                     cancellationToken) {
            // Runs after the base constructor has stored Factor and Bandwidth. Either check can
            // throw, which aborts construction.
            Verify();
        }
        public NX1SpiSubbandEncodingConfigure(IRawAudioSource source,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Eighth_1st,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth._4000,
                                    bool enableQio = true,
                                    List<int> ioUsedChannel = null,
                                    bool fillChannel = false,
                                    bool loop = false,
                                    System.Threading.CancellationToken cancellationToken = default,
                                    byte[] globalVoiceEncodingConfigure = null
            ) : base(source,
                factor,
                noiseFilterEq,
                noiseFilterEqValue,
                bandwidth,
                enableQio,
                ioUsedChannel,
                fillChannel,
                loop,
                globalVoiceEncodingConfigure,
                cancellationToken) {
            Verify();
        }
        private void Verify() {
            // The check is made against the Subband file type, not Subband2. The same factor can
            // therefore pass for one class and fail for the other.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.VC3Z, Factor, TargetFileType))
                throw new System.Exception("set factor not support this function.");
            // The bandwidth is checked only once the factor is accepted. With the default _4000,
            // the object is built only if the factory lists it for VC3Z and Subband.
            if (!VoiceEncodingBandwidthFactory.IsVoiceEncodingBandwidthSupport(ChipSeries.VC3Z, Bandwidth, TargetFileType))
                throw new System.Exception("set bandwidth value not support this function.");
        }
        internal sealed override TargetFileType TargetFileType => TargetFileType.Subband;

        /// <summary>
        /// Always true, whatever the factor or bandwidth.
        /// </summary>
        public override bool RemoveDC => true;

        public override bool Silence => _silence;

        internal override bool SubAnalyzeConfigure(XElement element) {
            // Returns false and leaves _silence as it was when no SubbandSilence value is found.
            // The caller sees the failure through the return value, not an exception.
            if (!TryParse(element, "SubbandSilence", out var sStr))
                return false;
            // Parsing is case-insensitive and trims spaces, so "False" clears silence. A
            // non-boolean text such as "0" returns false and changes nothing.
            if (!bool.TryParse(sStr, out var silence))
                return false;
            _silence = silence;
            return true;
        }
    }
}
