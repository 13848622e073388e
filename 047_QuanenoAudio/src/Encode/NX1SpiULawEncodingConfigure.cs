/*
 * Holds μ-law settings for the SPI variant. The constructors take only the noise filter options,
 * the cancellation token and the global configuration bytes. They fix the rest of the base
 * settings, with the factor UNSET, IO disabled, no channel list and no channel fill. Verify then
 * checks only the noise filter EQ value against VA1A1/VC1Z1. DC removal and silence are both fixed
 * off.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    ///  NX1 Spi μLaw架構壓縮配置
    /// </summary>
    public class NX1SpiULawEncodingConfigure : AbstractNX1SPIEncodingConfigure {

        /// <summary>
        /// The factor is always UNSET, so callers cannot pick one for this format.
        /// </summary>
        public NX1SpiULawEncodingConfigure(string filePath,
                                             bool noiseFilterEq = true,
                                             NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                             System.Threading.CancellationToken cancellationToken = default,
                                             byte[] globalVoiceEncodingConfigure = null
            ) : base(filePath,
                     VoiceEncodingFactor.UNSET,
                     noiseFilterEq,
                     noiseFilterEqValue,
                     false,
                     null,
                     false,
                     globalVoiceEncodingConfigure,
                     cancellationToken) {
            // Only the noise filter value is checked here, because the other base settings are
            // fixed by the constructor. An unsupported value throws and aborts construction.
            Verify();
        }
        public NX1SpiULawEncodingConfigure(IRawAudioSource source,
                                             bool noiseFilterEq = true,
                                             NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                             System.Threading.CancellationToken cancellationToken = default,
                                             byte[] globalVoiceEncodingConfigure = null
            ) : base(source,
                     VoiceEncodingFactor.UNSET,
                     noiseFilterEq,
                     noiseFilterEqValue,
                     false,
                     null,
                     false,
                     globalVoiceEncodingConfigure,
                     cancellationToken) {
            Verify();
        }
        private void Verify() {
            // With the default LPF5100, the object is built only if the factory accepts that value
            // for the combined VA1A1 | VC1Z1 flags.
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.VA1A1 | ChipSeries.VC1Z1, NoiseFilterEqValue))
                throw new System.Exception("set noise filter Eq value not support this function.");
        }
        

        internal override TargetFileType TargetFileType => TargetFileType.uLaw;

        /// <summary>
        /// DC removal is always off for μ-law, unlike the ADPCM and subband classes.
        /// </summary>
        public override bool RemoveDC => false;

        public override bool Silence => false;
        /// <summary>
        /// Reads no XML setting and always reports success.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element) {
            return true;
        }
    }
}
