/*
 * Describes one span of samples: its type, starting offset, length and file name. A new section is
 * Voice-typed with length 0, offset -1 and an empty name; ToString returns the file name, so lists
 * display sections by name.
 */
using System;
using Quaneno.Audio.Nyw;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.WSK.Core
{
    public class Section
    {
        public Section()
        {
            this.FileName = string.Empty;
            this.Length = 0;
            this.Offset = -1;
            this.Type = NywSection.SectionType.Voice;
        }

        public NywSection.SectionType Type { get; set; }
        public int Offset { get; set; }
        public int Length { get; set; }
        public string FileName { get; set; }

        public override string ToString()
        {
            return this.FileName;
        }
    }
}
