using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Group name NY4(wave/adpcm/msadpcm(ex))
    /// Group name NY5(msadpcm(std))
    /// Group name NY6(m4ad/aac-lc)
    /// Group name VALRATRA(m4ad/he-aac/adts)
    ///Group name NY7L(m4ad/he-aac/latm)
    /// </summary>
    /// <param name="filePath">
    /// The target file absolute path.
    /// </param>
    /// <param name="needSupportedPct">
    /// Default value is rue, set false will solve encoding problem morden language voice like thai but make pcmv voice quality bad result.
    /// </param>
    public class NY5FileConfig : IFileConfig, IAudioSourceConfigure
    {
        /// <summary>
        /// File-based source; IsReadFormat comes straight from the caller and RawAudioSource stays
        /// null, so consumers must check IsRawAudioSource before using it.
        /// </summary>
        public NY5FileConfig(string filePath, bool needSupportedPct = true, bool isReadFormat = false)
        {
            this.FilePath = filePath;
            this.NeedSupportedPct = needSupportedPct;
            this.IsReadFormat = isReadFormat;
            this.IsRawAudioSource = false;
        }

        /// <summary>
        /// Memory-based source; FilePath is left null here, unlike the RomSize configs, which set
        /// it to an empty string.
        /// </summary>
        public NY5FileConfig(IRawAudioSource rawAudioSource, bool needSupportedPct = true)
        {
            if (rawAudioSource == null)
            {
                throw new System.ArgumentNullException(nameof(rawAudioSource));
            }

            this.RawAudioSource = rawAudioSource;
            this.NeedSupportedPct = needSupportedPct;
            // Read-format-only mode is inferred rather than passed in: null or zero-length
            // SampleDatas means only the format is read, any sample present means full encoding.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.IsRawAudioSource = true;
        }

        #region IFileConfig
        public string FilePath { get; }
        #endregion
        /// <summary>
        /// The only setting in this class beyond the source; the private setter means it is fixed
        /// after construction.
        /// </summary>
        public bool NeedSupportedPct { get; private set; }
        #region IFileReadFormatConfig
        public bool IsReadFormat { get; }
        #endregion
        #region IAudioSourceConfigure
        public IRawAudioSource RawAudioSource { get; }
        public bool IsRawAudioSource { get; }
        #endregion
    }
}
