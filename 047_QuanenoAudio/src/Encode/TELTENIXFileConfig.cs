/*
 * Wraps the input for an encoding job without factor or split options: a file path, or a raw audio
 * source whose sample data decides IsReadFormat.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Group name VALRATRA
    /// Group name TELTENIX
    /// </summary>
    public class TELTENIXFileConfig : IFileConfig, IAudioSourceConfigure
    {
        // none split
        //file-header as original audio all 
        public TELTENIXFileConfig(string filePath, bool isReadFormat = false)
        {
            this.FilePath = filePath;
            this.IsReadFormat = isReadFormat;
            // RawAudioSource stays null for path-based instances, and this flag marks that case.
            this.IsRawAudioSource = false;
        }

        //file-header as original audio all 
        public TELTENIXFileConfig(IRawAudioSource rawAudioSource)
        {
            // The null check has to come before the SampleDatas read below.
            if (rawAudioSource == null)
            {
                throw new System.ArgumentNullException(nameof(rawAudioSource));
            }

            this.RawAudioSource = rawAudioSource;
            // Null or zero-length SampleDatas gives true, and a source already holding samples
            // gives false.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.IsRawAudioSource = true;
        }
        #region IFileConfig
        public string FilePath { get; }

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
