using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Provide nx1 ADM SPI encoding configure
    /// </summary>
    public class NX1SpiADMEncodingConfigure : AbstractNX1SPIEncodingConfigure
    {
        /// <summary>
        /// Gets a value indicating whether the sample bit of PCM data.
        /// </summary>
        public SampleBitType SampleBit { get; }
        /// <summary>
        /// Gets the target file type
        /// </summary>
        internal sealed override TargetFileType TargetFileType => TargetFileType.ADM;
        /// <summary>
        /// Gets a value indicating whether the input file DC component will be removed before encoding
        /// </summary>
        public override bool RemoveDC => true;
        /// <summary>
        /// Gets a value indicating whether the silence data can be removed during the encoding process
        /// </summary>
        public override bool Silence => true;

        /// <summary>
        /// Initializes a new instance of the NX1SpiADMEncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        /// <remarks>Factor defined what 4Bit ADPCM or 8Bit ADPCM.</remarks>
        public NX1SpiADMEncodingConfigure(string filePath, SampleBitType sampleBit = SampleBitType.Bit4, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6
            , bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool enableQio = true, List<int> ioUsedChannel = null, bool fillChannel = false, CancellationToken cancellationToken = default, byte[] globalVoiceEncodingConfigure = null)
            : base(filePath, factor, noiseFilterEq, noiseFilterEqValue, enableQio, ioUsedChannel, fillChannel, globalVoiceEncodingConfigure, cancellationToken)
        {
            SampleBit = sampleBit;
            // The factor is checked against the ADM target type. A factor valid for another target
            // can still throw here.
            Verify();
        }
        /// <summary>
        /// Initializes a new instance of the NX1SpiADMEncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        /// <remarks>Factor defined what 4Bit ADPCM or 8Bit ADPCM.</remarks>
        public NX1SpiADMEncodingConfigure(IRawAudioSource source, SampleBitType sampleBit = SampleBitType.Bit4, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6
            , bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool enableQio = true, List<int> ioUsedChannel = null, bool fillChannel = false, CancellationToken cancellationToken = default, byte[] globalVoiceEncodingConfigure = null)
            : base(source, factor, noiseFilterEq, noiseFilterEqValue, enableQio, ioUsedChannel, fillChannel, globalVoiceEncodingConfigure, cancellationToken)
        {
            SampleBit = sampleBit;
            Verify();
        }

        private void Verify()
        {
            // Validate factor
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(CoreConstant.VNX_SERIES, Factor, TargetFileType, false))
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
        /// ADM reads no options, so any Config element with a chip_family attribute is accepted.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element)
        {
            return true;
        }
    }
}
