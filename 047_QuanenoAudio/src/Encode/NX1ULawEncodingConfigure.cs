/*
 * Holds μ-law settings for the non-SPI variant. Both constructors fix the factor to UNSET and pass
 * a software IO configuration built with false and null arguments. They forward the split, noise
 * filter, header, output provider, global configuration and cancellation options to the base
 * class. This class has no Verify step, so the noise filter value is not checked here. DC removal
 * and silence are both fixed off, and no XML value is read.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// NX1 μLaw架構壓縮配置
    /// </summary>
    public class NX1ULawEncodingConfigure : AbstractNX1EncodingConfigure {

        /// <summary>
        /// When outputStreamProvider is null, this constructor substitutes a
        /// DefaultFileOutputStreamProvider built from filePath. The base class therefore receives a
        /// non-null provider on this path.
        /// </summary>
        public NX1ULawEncodingConfigure(string filePath,
                                    bool split = false,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    bool hasHeader = true,
                                    IOutputStreamProvider outputStreamProvider = null,
                                    System.Threading.CancellationToken cancellationToken = default,
                                    byte[] globalVoiceEncodingConfigure = null) : base(filePath,
                                                                     VoiceEncodingFactor.UNSET,
                                                                     split,
                                                                     noiseFilterEq,
                                                                     noiseFilterEqValue,
                                                                     hasHeader,
                                                                     globalVoiceEncodingConfigure,
                                                                     new QioConfigure(false, null, null, false, null, null),
                                                                    outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath),
                                                                     cancellationToken) { }
        /// <summary>
        /// Unlike the file-path constructor, this one passes outputStreamProvider through
        /// unchanged. The base class receives null when the caller omits it.
        /// </summary>
        public NX1ULawEncodingConfigure(IRawAudioSource source,
                                    bool split = false,
                                    bool noiseFilterEq = true,
                                    NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LPF5100,
                                    bool hasHeader = true,
                                    IOutputStreamProvider outputStreamProvider = null,
                                    System.Threading.CancellationToken cancellationToken = default,
                                    byte[] globalVoiceEncodingConfigure = null) : base(source,
                                                                     VoiceEncodingFactor.UNSET,
                                                                     split,
                                                                     noiseFilterEq,
                                                                     noiseFilterEqValue,
                                                                     hasHeader,
                                                                     globalVoiceEncodingConfigure,
                                                                     new QioConfigure(false, null, null, false, null, null),
                                                                     outputStreamProvider,
                                                                     cancellationToken) { }
        /// <summary>
        /// Sealed, so every subclass reports the uLaw file type.
        /// </summary>
        internal sealed override TargetFileType TargetFileType => TargetFileType.uLaw;

        /// <summary>
        /// Always false, the same as the SPI μ-law class.
        /// </summary>
        public override bool RemoveDC => false;

        public override bool Silence => false;
        /// <summary>
        /// Reads nothing and always returns true.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element) {
            return true;
        }
    }
}
