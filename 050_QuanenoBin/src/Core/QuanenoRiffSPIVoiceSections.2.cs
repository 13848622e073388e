/*
 * Reads and writes a counted list of voice sections, leaving the per-section format to a subclass.
 * The subclass supplies a section wrapper either for reading from a stream or for wrapping an
 * existing section. The IxbeZo subclass below plugs in QuanenoRiffSPIIxbeZoVoiceSection for both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal abstract class QuanenoRiffSPIVoiceSections<T, K> : IRiffFormatSerializable where T : AbstractQuanenoRiffSPIVoiceSection<K> where K : SpiVoiceSection
    {
        protected abstract T GenerateSections(BinaryReader reader, int formatVer);

        protected abstract T GenerateSections(K section, int formatVer);

        private readonly FormatException ErrorMessageException = new FormatException("not a spi voice sections format.");

        internal List<K> Sections { get; } = new List<K>();

        protected int FormatVer { get; }

        internal QuanenoRiffSPIVoiceSections(List<K> sections, int formatVer)
        {
            // This replaces the empty list from the initializer with the caller's own list, so
            // Serialize writes exactly what the caller holds.
            Sections = sections;
            FormatVer = formatVer;
        }

        internal QuanenoRiffSPIVoiceSections(BinaryReader reader, RiffChunk infoChunk, int formatVer)
        {
            try
            {
                FormatVer = formatVer;

                long pos = reader.BaseStream.Position;

                // Sections are read back to back from the chunk's start, with each wrapper
                // continuing at the position the previous one left; the caller's position is
                // restored afterwards.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // A count of zero yields an empty list; any read failure or section failure
                // becomes the generic format exception.
                int size = reader.ReadInt32();

                for (int i = 0; i < size; i++)
                {
                    Sections.Add(GenerateSections(reader, formatVer).Section);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = pos;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // This mirrors the reader: an Int32 count, then each section serialized through a
            // fresh wrapper built with the stored format version, and the method returns the
            // summed byte counts.
            return writer.WriteValue32(Sections.Count) +
                   Sections.Sum(section => writer.WriteBy(GenerateSections(section, FormatVer)));
        }

    }

    internal class QuanenoRiffSPIIxbeZoVoiceSections : QuanenoRiffSPIVoiceSections<QuanenoRiffSPIIxbeZoVoiceSection, IxbeZoSpiVoiceSection>
    {

        public QuanenoRiffSPIIxbeZoVoiceSections(List<IxbeZoSpiVoiceSection> sections, int formatVer)
            : base(sections, formatVer)
        {
        }

        public QuanenoRiffSPIIxbeZoVoiceSections(BinaryReader reader, RiffChunk infoChunk, int formatVer)
            : base(reader, infoChunk, formatVer)
        {
        }

        protected override QuanenoRiffSPIIxbeZoVoiceSection GenerateSections(BinaryReader reader, int formatVer)
        {
            return new QuanenoRiffSPIIxbeZoVoiceSection(reader, formatVer);
        }

        protected override QuanenoRiffSPIIxbeZoVoiceSection GenerateSections(IxbeZoSpiVoiceSection section, int formatVer)
        {
            return new QuanenoRiffSPIIxbeZoVoiceSection(section, formatVer);
        }
    }
}
