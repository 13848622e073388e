/*
 * Holds the sample count, encoding algorithm, factor, sample rate, header flag and bandwidth for
 * NX1 data, and rejects combinations that fail the sub-band check when constructed. The
 * constructor relies on the static Verify for this, and callers can also call Verify beforehand to
 * test a setting without catching an exception.
 */
using System;
using System.Linq;

using Quaneno.Audio.Encode.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    public class NX1SampleCountRomSizeConfig : ISampleCountRomSizeConfig
    {
        /// <summary>
        /// Initial instance of <see cref="NX1SampleCountRomSizeConfig"/>
        /// </summary>
        public NX1SampleCountRomSizeConfig(int sampleCount,
            VoiceEncodingAlgorithm algorithm,
            VoiceEncodingFactor factor,
            int sampleRate,
            bool hasHeader = true,
            VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.B4KHz)
        {
            this.SampleCount = sampleCount;
            this.Factor = factor;
            this.Algorithm = algorithm;
            this.SampleRate = sampleRate;
            this.HasHeader = hasHeader;
            this.Bandwidth = bandwidth;
            // Only the bandwidth and factor flags are acted on. Bandwidth is checked first, so
            // when both fail, the bandwidth message is the one thrown.
            var (all_valid, bandwidth_valid, factor_valid) = Verify(this.SampleRate, this.Algorithm, this.Bandwidth, this.Factor);
            if (bandwidth_valid == false)
            {
                throw new Exception("set bandwidth value not support this function.");
            }
            if (factor_valid == false)
            {
                throw new Exception("set factor value not support this function.");
            }
        }
        public VoiceEncodingAlgorithm Algorithm { get; }
        public int SampleRate { get; }
        public int SampleCount { get; }
        public VoiceEncodingFactor Factor { get; }
        /// <summary>
        /// when set to true will auto add chip header befor encode data.
        /// </summary>
        public bool HasHeader { get; private set; }
        public VoiceEncodingBandwidth Bandwidth { get; }
        public static Tuple<bool, bool, bool> Verify(int sampleRate,
            VoiceEncodingAlgorithm algorithm,
            VoiceEncodingBandwidth bandwidth,
            VoiceEncodingFactor factor)
        {
            // Any algorithm other than SBC or SBC2 passes every check, so bandwidth and factor are
            // not validated for it. Only these two sub-band algorithms defer to
            // Rule.VerifySubbandSetting.
            if (!(new[] { VoiceEncodingAlgorithm.SBC, VoiceEncodingAlgorithm.SBC2 }).Any(item=>algorithm==item))
            {
                return Tuple.Create(true, true, true);
            }
            return Rule.VerifySubbandSetting( sampleRate, bandwidth, factor);

        }

    }
}
