/*
 * Describes one NY2 input by path or raw source; the path form offers no read-format choice and
 * always sets IsReadFormat to false.
 */
using System;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    public class NY2FileConfig : IFileConfig,
                                 IAudioSourceConfigure
    {
        public NY2FileConfig(string filePath)
        {
            this.FilePath = filePath;
            this.IsReadFormat = false;
            this.IsRawAudioSource = false;
        }

        /// <summary>
        /// FilePath stays null; IsReadFormat is true only when the source carries no sample data.
        /// </summary>
        public NY2FileConfig(IRawAudioSource rawAudioSource)
        {
            if (rawAudioSource == null) { throw new ArgumentNullException(nameof(rawAudioSource)); }

            this.RawAudioSource = rawAudioSource;
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.IsRawAudioSource = true;
        }

        public string FilePath { get; }
        public bool IsReadFormat { get; }
        public IRawAudioSource RawAudioSource { get; }
        public bool IsRawAudioSource { get; }
    }
}
