using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.Split
{
    /// <summary>
    /// One piece of a split nyw file, holding the samples of a voice part as a wave file or the
    /// duration of a mute part. It is also the section info of that piece, so a split can be
    /// handed on as SplitSectionInfo[].
    /// </summary>
    public class SplitSection : SplitSectionInfo
    {
        public SplitSection(SectionType type, int sampleCount, WavFile wavFile, long mute = 0)
            : base((NywSection.SectionType)type, sampleCount, wavFile?.FilePath ?? string.Empty, mute)
        {
            Type = type;
            WavFile = wavFile;
        }

        public new SectionType Type { get; }

        public WavFile WavFile { get; }
    }
}
