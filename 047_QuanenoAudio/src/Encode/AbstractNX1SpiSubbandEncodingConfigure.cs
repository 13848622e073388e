/*
 * Adds a bandwidth and a loop flag to the NX1 SPI configuration. After the base constructor has
 * finished its own checks, it validates the noise filter EQ setting for the VNX series. Both
 * constructors forward everything else unchanged and differ only in taking a file path or a raw
 * audio source.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.Audio.Encode
{
    public abstract class AbstractNX1SpiSubbandEncodingConfigure : AbstractNX1SPIEncodingConfigure
    {
        public VoiceEncodingBandwidth Bandwidth { get; private set; }
        public bool Loop { get; private set; }

        /// <summary>
        /// The factor defaults to Factor8 here, and bandwidth comes after the noise filter
        /// arguments, unlike AbstractNX1SubbandEncodingConfigure where it is second; callers
        /// passing arguments by position must follow this order.
        /// </summary>
        protected AbstractNX1SpiSubbandEncodingConfigure(string filePath
            , VoiceEncodingFactor factor = VoiceEncodingFactor.Factor8
            , bool noiseFilterEq = true
            , NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd
            , VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.Hz4000
            , bool enableQio = true
            , List<int> ioUsedChannel = null
            , bool fillChannel = false
            , bool loop = false
            , byte[] globalVoiceEncodingConfigure = null
            , CancellationToken cancellationToken = default)
            : base(filePath, factor, noiseFilterEq, noiseFilterEqValue, enableQio, ioUsedChannel, fillChannel, globalVoiceEncodingConfigure, cancellationToken)
        {
            Bandwidth = bandwidth;
            Loop = loop;
            // Runs after the base constructor and its checks have completed; an unsupported noise
            // filter EQ value throws a plain Exception, so no instance is returned.
            Verify();
        }
        protected AbstractNX1SpiSubbandEncodingConfigure(IRawAudioSource source
            , VoiceEncodingFactor factor = VoiceEncodingFactor.Factor8
            , bool noiseFilterEq = true
            , NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd
            , VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.Hz4000
            , bool enableQio = true
            , List<int> ioUsedChannel = null
            , bool fillChannel = false
            , bool loop = false
            , byte[] globalVoiceEncodingConfigure = null
            , CancellationToken cancellationToken = default)
            : base(source, factor, noiseFilterEq, noiseFilterEqValue, enableQio, ioUsedChannel, fillChannel, globalVoiceEncodingConfigure, cancellationToken)
        {
            Bandwidth = bandwidth;
            Loop = loop;
            Verify();
        }

        /// <summary>
        /// This is a private method of this class, separate from the base Verify, so both run: the
        /// base one inside the base constructor and this one at the end of these constructors.
        /// Bandwidth, Loop and Factor are not checked here.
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
