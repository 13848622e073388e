/*
 * Reads and writes a list of mute sections as a 32-bit count followed by that many consecutive
 * records.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2MuteSections : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a NY2 mute sections format.");

        internal List<NY2MuteSection> Sections { get; } = new List<NY2MuteSection>();

        internal QuanenoRiffNY2MuteSections(List<NY2MuteSection> sections)
        {
            this.Sections = sections;
        }

        internal QuanenoRiffNY2MuteSections(BinaryReader reader, RiffChunk infoChunk, int qToneBinFileFormatVer)
        {
            try
            {
                // Saved and restored, because the list is read from the chunk's own
                // StreamPosition.
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                int muteRecordCount = reader.ReadInt32();

                // A count of 0 or less gives an empty list; a count of 3 at version 1 reads 3 × 60
                // = 180 bytes after the count.
                for (int i = 0; i < muteRecordCount; i++)
                {
                    var muts = new QuanenoRiffNY2MuteSection(reader, qToneBinFileFormatVer);

                    this.Sections.Add(muts.Section);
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
        /// Writes Sections.Count first, then each section through a new QuanenoRiffNY2MuteSection,
        /// and sums what WriteBy reports.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteValue32(this.Sections.Count)
                + this.Sections.Sum(section => writer.WriteBy(new QuanenoRiffNY2MuteSection(section)))
                ;
        }
    }
}
