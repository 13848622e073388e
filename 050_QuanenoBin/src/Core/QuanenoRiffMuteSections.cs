/*
 * Reads and writes a mute-section table: a 32-bit count followed by that many entries, each
 * handled by QuanenoRiffMuteSection.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffMuteSections : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a mute sections format.");

        internal List<MuteSection> MuteSections { get; private set; } = new List<MuteSection>();

        internal QuanenoRiffMuteSections(List<MuteSection> muteSections)
        {
            MuteSections = muteSections;
        }

        /// <summary>
        /// Seeks to the chunk's data, reads the table, marks the chunk as consumed and restores the
        /// caller's stream position. If any read fails, the FormatException is thrown before the
        /// position is restored. A zero or negative count yields an empty list.
        /// </summary>
        internal QuanenoRiffMuteSections(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                var count = reader.ReadInt32();

                for (int i = 0; i < count; i++)
                {
                    MuteSections.Add(new QuanenoRiffMuteSection(reader).MuteSection);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// An empty list writes only the count 0. Otherwise each section goes through its own
        /// QuanenoRiffMuteSection and its size is added to the total.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteValue32(MuteSections.Count);
            size += MuteSections.Sum(section => writer.WriteBy(new QuanenoRiffMuteSection(section)));

            return size;
        }
    }
}
