using System;
using System.IO;
using System.Text;
using Quaneno.Audio.Nyw;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// One section of a nyw file: a voice part or a mute part of the samples.
    /// </summary>
    public class Section
    {
        public Section(int sampleOffset, int length)
        {
            SectionType = SectionType.Voice;
            SampleOffset = sampleOffset;
            Length = length;
        }

        /// <summary>
        /// Reads a section of the old "sect" chunk: type, sample offset and length as Int32, then
        /// the byte count of the UTF-8 name and the name.
        /// </summary>
        internal Section(BinaryReader br)
        {
            SectionType = (SectionType)br.ReadInt32();
            SampleOffset = br.ReadInt32();
            Length = br.ReadInt32();
            var count = br.ReadInt32();
            if (count < 0)
            {
                throw new InvalidDataException("Invalid section name length.");
            }

            SectionName = Encoding.UTF8.GetString(br.ReadBytes(count)).Trim();
        }

        public SectionType SectionType { get; set; }

        public int SampleOffset { get; set; }

        public int Length { get; set; }

        public string SectionName { get; set; } = string.Empty;

        public override string ToString()
        {
            return SectionName;
        }
    }
}
