/*
 * Reads and writes the list of MIDI sections as a 32-bit count followed by that many records.
 * Deserializing saves the reader's position, jumps to the info chunk's stream position, and reads
 * each record through QuanenoRiffSPIMidiSection. It then marks the chunk with EndChunk and moves
 * the reader back to where it started. Serialize writes the count and returns it plus the summed
 * byte counts of each record written via WriteBy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi MIDIセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIMidiSections : AbstractQuanenoRiffSPISections<SpiMidiSection>
    {
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi midi sections format.");

        /// <summary>
        /// NPT spi MIDIセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIMidiSections(List<SpiMidiSection> sections, int formatVersion) : base(sections,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi MIDIセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIMidiSections(BinaryReader reader, RiffChunk infoChunk,
            int formatVersion) : base(new List<SpiMidiSection>(), formatVersion)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Records lie back to back after the count; a count of 0 or less leaves the list
                // empty.
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                    Sections.Add(new QuanenoRiffSPIMidiSection(reader, formatVersion).Section);

                // EndChunk is set and the position restored only on success; a failing record
                // throws first, leaving the reader where it stopped.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, ICollection<SpiMidiSection> sections,
            int formatVersion)
        {
            // The total is the count field's bytes plus each record's bytes from WriteBy.
            return writer.WriteValue32(sections.Count) +
                   sections.Sum(section =>
                       writer.WriteBy(new QuanenoRiffSPIMidiSection(section, formatVersion)));
        }
    }
}
