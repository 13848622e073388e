/*
 * Describes one NX1 input by path or raw source, plus a NoiseFilterEq flag that defaults to true
 * in both constructors.
 */
using System;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    public class NX1FileConfig : IFileConfig,
                                 IAudioSourceConfigure
    {
        public NX1FileConfig(string filePath, bool isReadFormat = false, bool noiseFilterEq = true)
        {
            this.FilePath = filePath;
	        this.IsReadFormat = isReadFormat;
            this.IsRawAudioSource = false;
            NoiseFilterEq = noiseFilterEq;
        }

        /// <summary>
        /// Unlike the path form, FilePath is set to an empty string instead of being left null;
        /// IsReadFormat is true when SampleDatas is null or empty.
        /// </summary>
        public NX1FileConfig(Quaneno.Audio.Core.IRawAudioSource rawAudioSource, bool noiseFilterEq = true)
        {
            if (rawAudioSource == null) { throw new ArgumentNullException("rawAudioSource"); }

            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.IsRawAudioSource = true;
            NoiseFilterEq = noiseFilterEq;
        }

        public string FilePath { get; }
        public bool IsReadFormat { get; }
        public Quaneno.Audio.Core.IRawAudioSource RawAudioSource { get; }
        public bool IsRawAudioSource { get; }
        /// <summary>
        /// Has a private setter, but only the constructors assign it.
        /// </summary>
        public bool NoiseFilterEq { get; private set; }
    }
}
