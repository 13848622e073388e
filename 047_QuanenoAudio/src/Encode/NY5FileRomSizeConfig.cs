/*
 * Bundles the inputs of a ROM-size encoding request: either a file path or a raw audio source, the
 * encoding factor, and whether output is split. The two constructors are the only places values
 * are set. They differ in which input they fill and in how IsReadFormat is obtained: the caller
 * supplies it for a file, and it is computed for a raw source.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Group name NY5(m4ad/aac-lc)
    /// Group name NX1
    /// Group name NY8
    /// </summary>
    public class NY5FileRomSizeConfig : IFileRomSizeConfig, IAudioSourceConfigure
    {
        /// <summary>
        /// Group name NY5(m4ad/aac-lc)
        /// </summary>
        /// <param name="factor"></param> Use NY5Rule.AllowedSpeechFactor as factor Enunmerable.
        /// <param name="split"></param>
        public NY5FileRomSizeConfig(string filePath, VoiceEncodingFactor factor, bool isReadFormat = false, bool split = false)
        {
            this.FilePath = filePath;
            this.Factor = factor;
            this.IsReadFormat = isReadFormat;
            this.Split = split;
            // RawAudioSource stays null on this path, which this false value signals.
            this.IsRawAudioSource = false;
        }

        /// <summary>
        /// Group name NY5
        /// </summary>
        /// <param name="rawAudioSource"></param>
        /// <param name="factor"></param>
        /// <param name="split"></param>
        public NY5FileRomSizeConfig(IRawAudioSource rawAudioSource, VoiceEncodingFactor factor, bool split = false)
        {
            // Checked first, because the IsReadFormat step below dereferences the source.
            if (rawAudioSource == null)
            {
                throw new System.ArgumentNullException(nameof(rawAudioSource));
            }

            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            this.Factor = factor;
            // A source with a null or zero-length SampleDatas array yields true, and one with any
            // samples yields false.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.Split = split;
            this.IsRawAudioSource = true;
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
    }
}
