/*
 * Adds a bandwidth and a loop flag to the NX1 stream configuration. Once the base constructor has
 * validated the QIO settings and the global configuration, it checks that the noise filter EQ
 * value is supported for the VNX series.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System;
using System.Threading;

namespace Quaneno.Audio.Encode
{
    public abstract class AbstractNX1SubbandEncodingConfigure : AbstractNX1EncodingConfigure
    {
        public VoiceEncodingBandwidth Bandwidth { get; private set; }
        public bool Loop { get; private set; }
         
        /// <summary>
        /// Bandwidth is the second parameter and the factor defaults to Factor6, both unlike the
        /// SPI subband variant.
        /// </summary>
        protected AbstractNX1SubbandEncodingConfigure(string filePath, VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.Hz4000, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, bool loop = false, byte[] globalVoiceEncodingConfigure = null, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
            : base(filePath, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            Loop = loop;
            Bandwidth = bandwidth;
            // Runs after Loop and Bandwidth are set, though it reads only NoiseFilterEqValue; an
            // unsupported value throws a plain Exception, so no instance is returned.
            Verify();
        }
        protected AbstractNX1SubbandEncodingConfigure(IRawAudioSource source, VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.Hz4000, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, bool loop = false, byte[] globalVoiceEncodingConfigure = null, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
           : base(source, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            Loop = loop;
            Bandwidth = bandwidth;
            Verify();
        }

        /// <summary>
        /// Separate from the private Verify of the base class; it does not validate Factor,
        /// Bandwidth or Loop.
        /// </summary>
        private void Verify()
        {
            // Validate noise filter eq
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(CoreConstant.VNX_SERIES, NoiseFilterEqValue))
            {
                throw new Exception($"set noise filter Eq value not support this function.");
            }
        }
    }
}
