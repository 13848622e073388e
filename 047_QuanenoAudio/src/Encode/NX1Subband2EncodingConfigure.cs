/*
 * Holds the settings for the Subband2 target of the non-SPI variant. Unlike the SPI classes, the
 * constructors take split, header, software IO configuration and output stream provider options.
 * They forward all of them unchanged to the base class, then run Verify. Verify throws unless the
 * VC3Z series supports the factor and bandwidth for Subband2. DC removal is fixed on, silence is
 * fixed off, and no extra XML value is read.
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
    public class NX1Subband2EncodingConfigure : AbstractNX1SubbandEncodingConfigure {
        /// <summary>
        /// Bandwidth comes before factor in this parameter list, the reverse of the SPI subband
        /// classes. Positional calls copied between the two families can therefore bind the wrong
        /// arguments.
        /// </summary>
        public NX1Subband2EncodingConfigure(string filePath,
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
            // Runs once the base class has stored Factor and Bandwidth. An unsupported value
            // throws System.Exception and no object is returned.
            Verify();
        }
        public NX1Subband2EncodingConfigure(IRawAudioSource source,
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
            // The factor check runs first. With the default Eighth_1st, construction succeeds only
            // if the factory accepts it for VC3Z with the Subband2 file type.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.VC3Z, Factor, TargetFileType))
                throw new System.Exception("set factor not support this function.");
            // Reached only when the factor passed, so a bad bandwidth is reported only when the
            // factor is valid.
            if (!VoiceEncodingBandwidthFactory.IsVoiceEncodingBandwidthSupport(ChipSeries.VC3Z, Bandwidth, TargetFileType))
                throw new System.Exception("set bandwidth value not support this function.");
        }
        /// <summary>
        /// Sealed, so any subclass still reports Subband2, and Verify always checks against that
        /// type.
        /// </summary>
        internal sealed override TargetFileType TargetFileType => TargetFileType.Subband2;

        /// <summary>
        /// Always true, so DC removal does not depend on the split, header or bandwidth options.
        /// </summary>
        public override bool RemoveDC => true;

        public override bool Silence => false;
        /// <summary>
        /// Reads nothing and always returns true, so this class never fails configuration analysis.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element) {
            return true;
        }
    }
}
