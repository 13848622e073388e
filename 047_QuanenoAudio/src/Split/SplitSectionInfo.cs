using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.Split
{
    /// <summary>
    /// One piece of a split nyw file: a voice part written to its own wave file, or a mute part
    /// that only has a duration.
    /// </summary>
    public class SplitSectionInfo
    {
        public SplitSectionInfo(NywSection.SectionType type, int sampleCount, string filePath, long mute)
        {
            Type = type;
            SampleCount = sampleCount;
            FilePath = filePath;
            Mute = mute;
        }

        public SplitSectionInfo(NywSection.SectionType type, int sampleCount, long mute)
            : this(type, sampleCount, string.Empty, mute)
        {
        }

        public NywSection.SectionType Type { get; }

        public int SampleCount { get; }

        /// <summary>
        /// Wave file of a voice part; empty for a mute part.
        /// </summary>
        public string FilePath { get; }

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
