/*
 * Holds the settings for the Subband2 target of the SPI variant. Both constructors forward the
 * audio input, factor, noise filter, bandwidth, IO channel, loop and cancellation settings to the
 * base class, then call Verify. Verify throws unless the factor and bandwidth are both supported
 * for the VC3Z series with this target. A constructed object therefore always carries an accepted
 * pair. DC removal is fixed on, silence is fixed off, and no extra XML value is read.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    public class NX1SpiSubband2EncodingConfigure : AbstractNX1SpiSubbandEncodingConfigure {
        public NX1SpiSubband2EncodingConfigure(string filePath,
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
            // Runs after the base constructor, so Factor and Bandwidth already hold the forwarded
            // values. A failed check throws, and no instance is returned.
            Verify();
        }
        public NX1SpiSubband2EncodingConfigure(IRawAudioSource source,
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
            // With the defaults Eighth_1st and _4000, construction succeeds only if the factory
            // accepts both of them for VC3Z with the Subband2 file type.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.VC3Z, Factor, TargetFileType))
                throw new System.Exception("set factor not support this function.");
            // The bandwidth is checked only after the factor has passed. A bad factor is therefore
            // reported first, even when the bandwidth is also unsupported.
            if (!VoiceEncodingBandwidthFactory.IsVoiceEncodingBandwidthSupport(ChipSeries.VC3Z, Bandwidth, TargetFileType))
                throw new System.Exception("set bandwidth value not support this function.");
        }
        internal sealed override TargetFileType TargetFileType => TargetFileType.Subband2;

        public override bool RemoveDC => true;

        public override bool Silence => false;
        /// <summary>
        /// Reads nothing from the element and always reports success, so configuration analysis
        /// never fails at this step for this type.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element) {
            return true;
        }
    }
}
