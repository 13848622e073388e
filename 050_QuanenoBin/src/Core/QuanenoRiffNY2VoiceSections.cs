/*
 * Reads and writes a list of NY2 voice sections as a 32-bit count followed by that many records,
 * and each record is handled by QuanenoRiffNY2VoiceSection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2VoiceSections : IRiffFormatSerializable
    {
        internal List<NY2VoiceSection> Sections { get; } = new List<NY2VoiceSection>();
        
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException($"not a voice sections format.");

        internal QuanenoRiffNY2VoiceSections(List<NY2VoiceSection> sections)
        {
            Sections = sections;
        }
        
        /// <summary>
        /// Jumps to the info chunk's stream position to read, marks the chunk with EndChunk, and
        /// then restores the caller's position so later reads continue from where they were.
        /// </summary>
        internal QuanenoRiffNY2VoiceSections(
            BinaryReader reader, RiffChunk infoChunk, int qToneBinFileFormatVer)
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                
                // A count of zero, or a negative count, leaves the list empty.
                for (var loop = reader.ReadInt32(); loop > 0; loop--)
                    Sections.Add(new QuanenoRiffNY2VoiceSection(reader, qToneBinFileFormatVer).Section);

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = currentPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        public long Serialize(RiffFileWriter writer) =>
            writer.WriteValue32(Sections.Count) + Sections
                .Sum(section => 
                    writer.WriteBy(new QuanenoRiffNY2VoiceSection(section)));
    }
}
