using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Just need set single audio storage scenario support, Group name NY4(NY5 above not support Wave algorithm).
    /// </summary>
    public class NY4FileRomSizeConfig : IFileRomSizeConfig, IAudioSourceConfigure
    {
        /// <summary>
        /// Group name NY4(NY5 above not support Wave algorithm).
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="factor"></param>
        /// <param name="split"></param>
        public NY4FileRomSizeConfig(string filePath, VoiceEncodingFactor factor, NY4VoiceFrameSize frameSize, bool isReadFormat = false, bool split = false)
        {
            // File source; the factor and frame size are stored without validation.
            this.FilePath = filePath;
            this.Factor = factor;
            this.FrameSize = frameSize;
            this.IsReadFormat = isReadFormat;
            this.Split = split;
            this.IsRawAudioSource = false;
        }

        /// <summary>
        /// Group name NY4
        /// </summary>
        /// <param name="rawAudioSource"></param>
        /// <param name="factor"></param>
        /// <param name="split"></param>
        public NY4FileRomSizeConfig(IRawAudioSource rawAudioSource, VoiceEncodingFactor factor, NY4VoiceFrameSize frameSize,  bool split = false)
        {
            // A null source is rejected before SampleDatas is read.
            if (rawAudioSource == null)
            {
                throw new System.ArgumentNullException(nameof(rawAudioSource));
            }

            // Empty rather than null, so FilePath is never null for memory sources.
            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            this.Factor = factor;
            // Null or empty SampleDatas turns this into a format-only read; no separate
            // isReadFormat parameter exists for memory sources.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.Split = split;
            this.FrameSize = frameSize;
            this.IsRawAudioSource = true;
        }
        #region IFileRomSizeConfig
        /// <summary>
        /// The only frame-size setting among these configs; the private setter keeps it fixed after
        /// construction.
        /// </summary>
        public NY4VoiceFrameSize FrameSize { get; private set; }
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
