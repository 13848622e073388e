/*
 * Wraps a list of voice sections. It reads a count followed by that many sections, and writes a
 * size, the count and then each section in turn.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Nyw.NywSection
{
    public class SectionChunk
    {
        internal const string CHUNK_ID = "sect";

        public SectionChunk(VoiceSection[] sections)
        {
            Sections = sections;
        }

        public SectionChunk(BinaryReader br)
        {
            int sectionCount = br.ReadInt32();
            // A negative count is rejected as corrupt data, and a count of zero yields an empty
            // array.
            if (sectionCount < 0)
                throw new InvalidDataException();
            var sections = new List<VoiceSection>();
            for (int i = 0; i < sectionCount; i++)
            {
                sections.Add(new VoiceSection(br));
            }
            Sections = sections.ToArray();

        }

        public void Serialize(BinaryWriter writer)
        {
            // The leading size comes from ChunkSize: 4 bytes for the count plus each section's own
            // ChunkSize.
            writer.Write(ChunkSize);

            writer.Write(Sections.Length);

            foreach (var item in Sections)
            {
                item.Serialize(writer);
            }
        }

        public VoiceSection[] Sections { get; set; }

        public int ChunkSize
        {
            get
            {
                return 4 + (Sections == null ? 0 : Sections.Sum(secion => secion.ChunkSize));
            }
        }
    }
}
