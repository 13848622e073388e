/*
 * Describes one NY4 input by path or raw source; the path form lets the caller choose
 * IsReadFormat, which defaults to false.
 */
using System;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    public class NY4FileConfig : IFileConfig,
                                 IAudioSourceConfigure
    {
        public NY4FileConfig(string filePath, bool isReadFormat = false)
        {
            this.FilePath = filePath;
            this.IsRawAudioSource = false;
            this.IsReadFormat = isReadFormat;
        }

        /// <summary>
        /// For a source the caller cannot choose: IsReadFormat is true exactly when SampleDatas is
        /// null or has length zero, and FilePath remains null.
        /// </summary>
        public NY4FileConfig(IRawAudioSource rawAudioSource)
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
