/*
 * Describes one NY3 input by path or raw source, with IsRawAudioSource telling which constructor
 * was used.
 */
using System;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    public class NY3FileConfig : IFileConfig, IAudioSourceConfigure
    {
        /// <summary>
        /// IsReadFormat is fixed to false for path input.
        /// </summary>
        public NY3FileConfig(string filePath)
        {
            this.FilePath = filePath;
            this.IsReadFormat = false;
            IsRawAudioSource = false;
        }

        /// <summary>
        /// A null source throws ArgumentNullException; otherwise FilePath stays null and
        /// IsReadFormat follows whether SampleDatas is null or empty.
        /// </summary>
        public NY3FileConfig(IRawAudioSource rawAudioSource)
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
