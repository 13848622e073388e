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
    /// Provide nx1 WAV encoding configure
    /// </summary>
    public class NX1EncodingConfigure : AbstractNX1EncodingConfigure
    {
        /// <summary>
        /// Written by SubAnalyzeConfigure during the base constructor, before this class's
        /// constructor body runs. Without a field initializer the value survives, and it takes the
        /// ADPCMSilence option of the last Config element.
        /// </summary>
        private bool _silence;

        /// <summary>
        /// Gets the target file type
        /// </summary>
        internal sealed override TargetFileType TargetFileType => TargetFileType.VNX;
        /// <summary>
        /// Gets a value indicating whether the sample bit of PCM data.
        /// </summary>
        public SampleBitType SampleBit { get; }
        /// <summary>
        /// Gets a value indicating whether the input file DC component will be removed before encoding
        /// </summary>
        public override bool RemoveDC => SampleBit == SampleBitType.Bit16 ? false : true;
        /// <summary>
        /// Gets a value indicating whether the silence data can be removed during the encoding process
        /// </summary>
        public override bool Silence => _silence;

        /// <summary>
        /// Initializes a new instance of the NX1EncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        /// <remarks>Factor defined what 4Bit ADPCM or 8Bit ADPCM.</remarks>
        public NX1EncodingConfigure(string filePath, SampleBitType sampleBit = SampleBitType.Bit4, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, byte[] globalVoiceEncodingConfigure = null, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
            : base(filePath, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            SampleBit = sampleBit;
            // Checks factor support for the VNX target, then the EQ value. It runs after SampleBit
            // is set, but SampleBit is not part of the check.
            Verify();
        }
        /// <summary>
        /// Initializes a new instance of the NX1EncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        /// <remarks>Factor defined what 4Bit ADPCM or 8Bit ADPCM.</remarks>
        public NX1EncodingConfigure(IRawAudioSource source, SampleBitType sampleBit = SampleBitType.Bit4, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, byte[] globalVoiceEncodingConfigure = null, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
            : base(source, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, softwareQioConfigure, outputStreamProvider, cancellationToken)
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
        /// Each Config must carry an ADPCMSilence OPTION with a value bool.TryParse accepts ("true"
        /// or "false", any case). Otherwise the whole document is rejected.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element)
        {
            if (!TryParse(element, "ADPCMSilence", out string str) || !bool.TryParse(str, out bool result))
            {
                return false;
            }
            _silence = result;
            return true;
        }
    }
}
