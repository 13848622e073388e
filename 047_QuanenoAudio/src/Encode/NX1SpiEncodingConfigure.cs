/*
 * Holds the encoding settings for the VNX target. The constructors take either a file path or a
 * raw audio source and pass it, with the factor, noise filter, IO channel and cancellation
 * settings, to the base class. They then record the sample bit width and run Verify. Verify throws
 * unless the factor and the noise filter EQ value are accepted for the VA1A1/VC1Z1 chip series.
 * SampleBit decides RemoveDC. Silence stays false until SubAnalyzeConfigure has parsed an
 * ADPCMSilence value.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    public class NX1SpiEncodingConfigure : AbstractNX1SPIEncodingConfigure {
        /// <summary>
        /// Backs Silence. Only a successful SubAnalyzeConfigure call sets it; until then it holds
        /// its default, false.
        /// </summary>
        private bool _silence;
        public NX1SpiEncodingConfigure(string filePath,
                                    SampleBitType sampleBit = SampleBitType.Bit4,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_1nd,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    bool enableQio = true,
                                    List<int> ioUsedChannel = null,
                                    bool fillChannel = false,
                                    System.Threading.CancellationToken cancellationToken = default,
                                    byte[] globalVoiceEncodingConfigure = null
            ) : base(filePath,
                     factor,
                     noiseFilterEq,
                     noiseFilterEqValue,
                     enableQio,
                     ioUsedChannel,
                     fillChannel,
                     globalVoiceEncodingConfigure,
                     cancellationToken) {
            // Must be assigned before Verify, because Verify reads SampleBit to decide whether the
            // factor check applies at all.
            SampleBit = sampleBit;
            Verify();
        }
        public NX1SpiEncodingConfigure(IRawAudioSource source,
                                    SampleBitType sampleBit = SampleBitType.Bit4,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_1nd,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    bool enableQio = true,
                                    List<int> ioUsedChannel = null,
                                    bool fillChannel = false,
                                    System.Threading.CancellationToken cancellationToken = default,
                                    byte[] globalVoiceEncodingConfigure = null
            ) : base(source,
                     factor,
                     noiseFilterEq,
                     noiseFilterEqValue,
                     enableQio,
                     ioUsedChannel,
                     fillChannel,
                     globalVoiceEncodingConfigure,
                     cancellationToken) {
            SampleBit = sampleBit;
            Verify();
        }
        private void Verify() {
            // The factor is checked only for 16-bit samples whose factor is not UNSET, so with the
            // default Bit4 any factor passes this step. TargetFileType resolves to the VNX
            // override even though this runs inside the constructor.
            if (SampleBit == SampleBitType.Bit16)
                if (Factor != VoiceEncodingFactor.UNSET)
                    if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.VA1A1 | ChipSeries.VC1Z1, Factor, TargetFileType))
                        throw new System.Exception("set factor not support this function.");
            // The noise filter EQ value is checked for every sample width, against the combined
            // VA1A1 | VC1Z1 series flags. A rejected value throws, so no instance is returned.
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.VA1A1 | ChipSeries.VC1Z1, NoiseFilterEqValue))
                throw new System.Exception("set noise filter Eq value not support this function.");
        }
        public SampleBitType SampleBit { get; }
        internal sealed override TargetFileType TargetFileType => TargetFileType.VNX;

        /// <summary>
        /// DC removal is on for every width except Bit16. For example, the default Bit4 gives true
        /// and Bit16 gives false.
        /// </summary>
        public override bool RemoveDC => SampleBit != SampleBitType.Bit16;

        public override bool Silence => _silence;
        internal override bool SubAnalyzeConfigure(XElement element) {
            // Returns false and leaves _silence unchanged when no ADPCMSilence value is found.
            if (!TryParse(element, "ADPCMSilence", out var sStr))
                return false;
            // bool.TryParse ignores letter case and surrounding spaces, so " TRUE " turns silence
            // on. Text such as "1" or "yes" fails, and the method returns false.
            if (!bool.TryParse(sStr, out var silence))
                return false;
            _silence = silence;
            return true;
        }
    }
}
