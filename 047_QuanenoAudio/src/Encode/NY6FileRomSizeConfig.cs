/*
 * Captures a ROM-size encoding request with either a file path or an in-memory raw audio source,
 * the encoding factor, a split flag and a header flag. Both constructors default split to false
 * and hasHeader to true. The raw-source constructor also rejects null and computes IsReadFormat
 * instead of taking it.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Group name NY6
    /// </summary>
    public class NY6FileRomSizeConfig : IFileRomSizeConfig, IAudioSourceConfigure
    {
        /// <summary>
        /// Group name NY6
        /// </summary>
        public NY6FileRomSizeConfig(string filePath, VoiceEncodingFactor factor, bool isReadFormat = false, bool split = false, bool hasHeader = true)
        {
            this.FilePath = filePath;
            this.Factor = factor;
            this.IsReadFormat = isReadFormat;
            this.Split = split;
            this.IsRawAudioSource = false;
            this.HasHeader = hasHeader;
        }
        /// <summary>
        /// Group name NY6
        /// </summary>
        public NY6FileRomSizeConfig(IRawAudioSource rawAudioSource, VoiceEncodingFactor factor, bool split = false, bool hasHeader = true)
        {
            if (rawAudioSource == null)
            {
                throw new System.ArgumentNullException(nameof(rawAudioSource));
            }

            // The raw-source path sets FilePath to an empty string, so it is not null on an
            // instance built here.
            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            this.Factor = factor;
            // True when SampleDatas is null or has zero length, false otherwise.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.Split = split;
            this.IsRawAudioSource = true;
            this.HasHeader = hasHeader;
        }
        #region IFileRomSizeConfig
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
        /// <summary>
        /// The setter is private, and in this class only the constructors assign it.
        /// </summary>
        public bool HasHeader { get; private set; }
    }
}
