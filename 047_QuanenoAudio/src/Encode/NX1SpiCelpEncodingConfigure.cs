using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using System;
using System.Threading;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Provide nx1 CELP SPI encoding configure
    /// </summary>
    public class NX1SpiCelpEncodingConfigure : AbstractNX1SPIEncodingConfigure
    {
        /// <summary>
        /// Gets the target file type
        /// </summary>
        internal sealed override TargetFileType TargetFileType => TargetFileType.CELP;
        /// <summary>
        /// Gets a value indicating whether the input file DC component will be removed before encoding
        /// </summary>
        public override bool RemoveDC => false;
        /// <summary>
        /// Gets a value indicating whether the silence data can be removed during the encoding process
        /// </summary>
        public override bool Silence => false;

        /// <summary>
        /// Initializes a new instance of the NX1SpiCelpEncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        public NX1SpiCelpEncodingConfigure(string filePath, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, CancellationToken cancellationToken = default, byte[] globalVoiceEncodingConfigure = null)
            : base(filePath, VoiceEncodingFactor.Invalid, noiseFilterEq, noiseFilterEqValue, false, default, false, globalVoiceEncodingConfigure, cancellationToken)
        {
            // The factor is fixed at Invalid, QIO is disabled and fill is off, so the check only
            // confirms that CELP accepts an Invalid factor.
            Verify();
        }
        /// <summary>
        /// Initializes a new instance of the NX1SpiCelpEncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        public NX1SpiCelpEncodingConfigure(IRawAudioSource source, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, CancellationToken cancellationToken = default, byte[] globalVoiceEncodingConfigure = null)
           : base(source, VoiceEncodingFactor.Invalid, noiseFilterEq, noiseFilterEqValue, false, default, false, globalVoiceEncodingConfigure, cancellationToken)
        {
            // The raw-source path makes the same checks. The base class has already validated the
            // default 0 to 31 channel list even though QIO is disabled.
            Verify();
        }

        /// <summary>
        /// The factor is passed as the literal Invalid rather than Factor. The base constructor
        /// always receives Invalid, so the two are the same.
        /// </summary>
        private void Verify()
        {
            // Validate factor
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(CoreConstant.VNX_SERIES, VoiceEncodingFactor.Invalid, TargetFileType, false))
            {
                throw new Exception($"set factor not support this function.");
            }
            // Validate noise filter eq
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(CoreConstant.VNX_SERIES, NoiseFilterEqValue))
            {
                throw new Exception($"set noise filter Eq value not support this function.");
            }
        }

        /// <summary>
        /// CELP takes nothing from the global document, and every Config is accepted.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element)
        {
            return true;
        }
    }
}
