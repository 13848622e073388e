/*
 * Reads and writes the list of record sections as a 32-bit count followed by that many records.
 * Deserializing saves the reader's position, jumps to the info chunk's stream position, and reads
 * each record through QuanenoRiffSPIRecordSection. It then marks the chunk with EndChunk and moves
 * the reader back. Serialize writes the count and returns it plus the summed byte counts of the
 * records written via WriteBy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi RecordセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIRecordSections : AbstractQuanenoRiffSPISections<SpiRecordSection>
    {
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi record sections format.");

        /// <summary>
        /// NPT spi RecordセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIRecordSections(List<SpiRecordSection> sections, int formatVersion) : base(sections,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi RecordセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIRecordSections(BinaryReader reader, RiffChunk infoChunk,
            int formatVersion) : base(new List<SpiRecordSection>(), formatVersion)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Records follow the count back to back; a count of 0 or less leaves the list
                // empty.
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                    Sections.Add(new QuanenoRiffSPIRecordSection(reader, formatVersion).Section);

                // EndChunk is set and the position restored only after every record reads
                // successfully; a failure throws before either step.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, ICollection<SpiRecordSection> sections,
            int formatVersion)
        {
            // The total is the count field's bytes plus each record's bytes from WriteBy.
            return writer.WriteValue32(sections.Count) +
                   sections.Sum(section =>
                       writer.WriteBy(new QuanenoRiffSPIRecordSection(section, formatVersion)));
        }
    }
}
