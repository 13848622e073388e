using System;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Just need set single audio storage scenario support, Group name NX1.
    /// </summary>
    public class NX1FileRomSizeConfig : IFileRomSizeConfig, IAudioSourceConfigure
    {
        /// <summary>
        /// Group name NX1
        /// Calculate both min and best subband.
        /// if you want manuel choose subband please use sample config.
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="factor"></param>
        /// <param name="split"></param>
        public NX1FileRomSizeConfig(string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, bool isReadFormat = false, bool split = false, bool hasHeader = true, bool noiseFilterEq = true, VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.B4000)
        {
            // The file constructor does not call Verify, so an unsupported bandwidth or factor is
            // not rejected here; only the memory-source constructor checks them.
            this.FilePath = filePath;
            this.Factor = factor;
            this.IsReadFormat = isReadFormat;
            this.Split = split;
            this.Algorithm = algorithm;
            this.IsRawAudioSource = false;
            this.HasHeader = hasHeader;
            this.NoiseFilterEq = noiseFilterEq;
            this.Bandwidth = bandwidth;
        }

        //Group name NX1.Calculate both min and best subband.
        /// <summary>
        /// Group name NX1.
        /// Calculate both min and best subband.
        /// </summary>
        /// <param name="rawAudioSource"></param>
        /// <param name="algorithm"></param>
        /// <param name="factor"></param>
        public NX1FileRomSizeConfig(IRawAudioSource rawAudioSource, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, bool split = false, bool hasHeader = true, bool noiseFilterEq = true, VoiceEncodingBandwidth bandwidth = VoiceEncodingBandwidth.B4000)
        {
            if (rawAudioSource == null)
            {
                throw new System.ArgumentNullException(nameof(rawAudioSource));
            }

            // Empty rather than null, so code reading FilePath gets a non-null string for memory
            // sources.
            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            this.Factor = factor;
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.Split = split;
            this.Algorithm = algorithm;
            this.IsRawAudioSource = true;
            this.HasHeader = hasHeader;
            this.NoiseFilterEq = noiseFilterEq;
            this.Bandwidth = bandwidth;

            // Verify runs only after every property is set, because it reads Algorithm, Bandwidth
            // and Factor from this instance. It uses the source format's sample rate, so Format
            // must be non-null.
            var verifyResult = Verify(this.RawAudioSource.Format.SamplesPerSecond, Algorithm, Bandwidth, Factor);
            // Item1 of the result is not checked here; only the bandwidth flag (Item2) and the
            // factor flag (Item3) can make construction fail.
            if (verifyResult.Item2 == false)
                throw new Exception("set bandwidth value not support this function.");
            if (verifyResult.Item3 == false)
                throw new Exception("set factor value not support this function.");
        }
        #region IFileRomSizeConfig
        public VoiceEncodingAlgorithm Algorithm { get; }
        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool Split { get; }
        #endregion
        #region IFileReadFormatConfig
        public bool IsReadFormat { get; }
        #endregion
        #region IAudioSourceConfigure
        public IRawAudioSource RawAudioSource { get; }
        public bool IsRawAudioSource { get; }
        #endregion
        public bool HasHeader { get; private set; }
        public bool NoiseFilterEq { get; private set; }
        public VoiceEncodingBandwidth Bandwidth { get; }

        /// <summary>
        /// Returns three flags; every caller shown reads Item2 as bandwidth OK and Item3 as factor
        /// OK. Only SBC and SBC2 are checked against the sample rate.
        /// </summary>
        public static Tuple<bool, bool, bool> Verify(int sampleRate, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor)
        {
            // Same rules as NX1SampleCountRomSizeConfig: any algorithm other than SBC or SBC2
            // passes unconditionally, since only subband coding has these rules.
            return NX1SampleCountRomSizeConfig.Verify(sampleRate, algorithm, bandwidth, factor);
        }
    }
}
