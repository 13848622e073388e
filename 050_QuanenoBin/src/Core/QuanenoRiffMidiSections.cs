/*
 * Reads and writes a list of MIDI sections as a 32-bit count followed by that many consecutive
 * records.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffMidiSections : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a midi sections format.");

        internal List<MidiSection> Sections { get; } = new List<MidiSection>();

        internal QuanenoRiffMidiSections(List<MidiSection> sections)
        {
            this.Sections = sections;
        }

        internal QuanenoRiffMidiSections(BinaryReader reader, RiffChunk infoChunk, int qToneBinFileFormatVer)
        {
            try
            {
                // Saved and restored, because the list is read from the chunk's own
                // StreamPosition.
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                int romRecordCount = reader.ReadInt32();

                // A count of 0 or less gives an empty list; a count of 2 reads two records one
                // after the other.
                for (int i = 0; i < romRecordCount; i++)
                {
                    var midis = new QuanenoRiffMidiSection(reader, qToneBinFileFormatVer);

                    this.Sections.Add(midis.MidiSection);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                // A failure in any single record fails the whole chunk with this FormatException.
                throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes Sections.Count first, then each section through a new QuanenoRiffMidiSection, and
        /// sums what WriteBy reports.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteValue32(this.Sections.Count)
                + this.Sections.Sum(section => writer.WriteBy(new QuanenoRiffMidiSection(section)))
                ;
        }
    }
}
