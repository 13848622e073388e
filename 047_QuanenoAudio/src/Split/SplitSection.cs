using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;

namespace Quaneno.Audio.Split
{
    /// <summary>
    /// One piece of a split nyw file, holding the samples of a voice part as a wave file or the
    /// duration of a mute part.
    /// </summary>
    public class SplitSection
    {
        public SplitSection(SectionType type, int sampleCount, WavFile wavFile, long mute = 0)
        {
            Type = type;
            SampleCount = sampleCount;
            WavFile = wavFile;
            Mute = mute;
        }

        public SectionType Type { get; }

        public int SampleCount { get; }

        public WavFile WavFile { get; }

        /// <summary>
        /// Wave file path of the piece; empty for a mute part.
        /// </summary>
        public string FilePath => WavFile?.FilePath ?? string.Empty;

        /// <summary>
        /// Duration of a mute part in microseconds.
        /// </summary>
        public long Mute { get; set; }

        /// <summary>
        /// What a repeated section stands for: the wave file of the replaced voice section or the
        /// text of the replaced mute.
        /// </summary>
        public string ReplacePath { get; set; }
    }
}
