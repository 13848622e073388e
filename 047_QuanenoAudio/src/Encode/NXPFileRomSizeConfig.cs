/*
 * Carries the inputs for a ROM size estimate of NXP-encoded audio, taken either from a file path
 * or from an in-memory raw audio source. IsRawAudioSource tells which constructor built the
 * object, and only the matching one of FilePath or RawAudioSource is filled; the other is left as
 * an empty string or null.
 */
using System;
using Quaneno.Core;
using Quaneno.Audio.Core;
namespace Quaneno.Audio.Encode
{
    public class NXPFileRomSizeConfig : IFileRomSizeConfig
    {
        public NXPFileRomSizeConfig(string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, bool isReadFormat = false, bool split = false)
        {
            this.FilePath = filePath;
            this.Factor = factor;
            this.IsReadFormat = isReadFormat;
            this.Split = split;
            this.Algorithm = algorithm;
            this.IsRawAudioSource = false;
        }

        public NXPFileRomSizeConfig(IRawAudioSource rawAudioSource, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, bool split = false)
        {
            if (rawAudioSource == null)
            {
                throw new ArgumentNullException("rawAudioSource");
            }
            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            this.Factor = factor;
            // IsReadFormat is true when the source holds no samples yet, meaning SampleDatas is
            // null or has zero length; the file constructor instead takes it from the caller,
            // false by default.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.Split = split;
            this.Algorithm = algorithm;
            this.IsRawAudioSource = true;
        }
        public VoiceEncodingAlgorithm Algorithm { get; private set; }
        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool Split { get; }
        public bool IsReadFormat { get; }
        public IRawAudioSource RawAudioSource { get; }
        public bool IsRawAudioSource { get; }
    }
}
