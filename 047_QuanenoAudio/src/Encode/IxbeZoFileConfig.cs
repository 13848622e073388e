/*
 * Describes one IxbeZo input either by file path or by an in-memory raw source, and records which
 * of the two was given through IsRawAudioSource.
 */
using System;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// IxbeZo input. The target type is V5PX unless one of the internal constructors overrides it.
    /// </summary>
    public class IxbeZoFileConfig : IFileConfig,
                                 IAudioSourceConfigure
    {
        internal virtual TargetFileType TargetFileType { get; } = TargetFileType.V5PX;

        public IxbeZoFileConfig(string filePath, bool isReadFormat = false)
        {
            this.FilePath = filePath;
            this.IsReadFormat = isReadFormat;
            this.IsRawAudioSource = false;
        }

        /// <summary>
        /// FilePath stays null here; IsReadFormat becomes true when the source has no samples,
        /// meaning SampleDatas is null or has zero length.
        /// </summary>
        public IxbeZoFileConfig(IRawAudioSource rawAudioSource)
        {
            if (rawAudioSource == null) { throw new ArgumentNullException(nameof(rawAudioSource)); }

            this.RawAudioSource = rawAudioSource;
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.IsRawAudioSource = true;
        }

        /// <summary>
        /// The chained public constructor runs first, then the target type replaces the V5PX
        /// initializer value; a get-only auto-property can be assigned in any constructor.
        /// </summary>
        internal IxbeZoFileConfig(string filePath, TargetFileType targetFileType)
            : this(filePath, false)
        {
            this.TargetFileType = targetFileType;
        }

        internal IxbeZoFileConfig(IRawAudioSource rawAudioSource, TargetFileType targetFileType)
            : this(rawAudioSource)
        {
            this.TargetFileType = targetFileType;
        }

        public string FilePath { get; }
        public bool IsReadFormat { get; }
        public IRawAudioSource RawAudioSource { get; }
        public bool IsRawAudioSource { get; }
    }
}
